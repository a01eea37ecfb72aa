using TPC_Controller.DZInteractiveObject;

namespace TPC_Controller.AI
{
    /// <summary>
    /// Walks near ObjectForTake and takes it into the TakeType slot; ends when held or the take
    /// fails.
    /// </summary>
    public class TakeObjectAIJob : AbstractAIJob
    {
        public InteractiveObject ObjectForTake { get; set; }
        public TakingTypes TakeType { get; set; }

        public override void Update(float deltaTime)
        {
            throw new System.NotImplementedException("#6");
        }
    }
}
