namespace TPC_Controller
{
    /// <summary>
    /// What the body may do now; HumanAdapter sets it from the RPG stats.
    /// </summary>
    public class AbilityActivData
    {
        public bool IsAlive { get; set; } = true;
        public bool CanMeleeAttack { get; set; } = true;
    }
}
