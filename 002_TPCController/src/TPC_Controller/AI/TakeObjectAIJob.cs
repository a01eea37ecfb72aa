/*
 * Moves its Human within 2 units of ObjectForTake, stops it, and starts the first TakeInteraction
 * from GetPosibleInteractions whose TakingType matches TakeType. Each Update checks in a fixed
 * order. It first looks for success, meaning a HoldInteraction on the object. Next it watches a
 * take already started, and only then walks or starts a take. Break ends the job on success, on a
 * failed take, on a missing transform, or when no offered take matches.
 */
using System;
using TPC_Controller.DZInteractiveObject;

namespace TPC_Controller.AI
{
    /// <summary>
    /// Walks near ObjectForTake and takes it into the TakeType slot; ends when held or the take
    /// fails.
    /// </summary>
    public class TakeObjectAIJob : AbstractAIJob
    {
        private const float _takeDist = 2f;
        private TakeInteraction _take;

        public InteractiveObject ObjectForTake { get; set; }
        public TakingTypes TakeType { get; set; }

        public override void Update(float deltaTime)
        {
            var interactions = Human.ActiveInteractions;
            // Any HoldInteraction on the object counts as success, whatever its slot or holder.
            foreach (var interaction in interactions)
                if (interaction is HoldInteraction && interaction.SubmessiveObject == ObjectForTake) {
                    Break();
                    return;
                }
            // A started take that left the body without a hold has failed.
            if (_take != null) {
                // While the started take is still listed, the job only waits and never starts a
                // second one.
                if (Array.IndexOf(interactions, _take) < 0)
                    Break();
                return;
            }
            if (ObjectForTake.ObjTransform == null) {
                Break();
                return;
            }
            if (DistanceTo(ObjectForTake.ObjTransform.position) > _takeDist) {
                WalkTo(ObjectForTake.ObjTransform.position);
                return;
            }
            // Zero steering halts the walk before the take begins.
            Steer(UnityEngine.Vector3.zero, 0);
            foreach (var interaction in Human.GetPosibleInteractions(ObjectForTake)) {
                var take = interaction as TakeInteraction;
                if (take != null && take.TakingType == TakeType) {
                    _take = take;
                    _take.Start();
                    return;
                }
            }
            // Nothing offered matched TakeType, so the job ends instead of trying again every
            // frame.
            Break();
        }
    }
}
