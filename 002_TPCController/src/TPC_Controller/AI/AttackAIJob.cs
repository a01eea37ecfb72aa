using UnityEngine;

namespace TPC_Controller.AI
{
    /// <summary>
    /// Closes to AttackDist of Target and strikes; the AI level mask adds blocking (1), dodging
    /// back (2) and charged attacks (4).
    /// </summary>
    public class AttackAIJob : AbstractAIJob
    {
        private int _aiLevelMask;

        public AttackAIJob(int aiLevelMask)
        {
            _aiLevelMask = aiLevelMask;
        }

        public Transform Target { get; set; }
        public float AttackDist { get; set; }
        public Transform[] Friandly { get; set; } = new Transform[0];

        public override void Update(float deltaTime)
        {
            throw new System.NotImplementedException("#6");
        }
    }
}
