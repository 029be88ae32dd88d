/// <summary>
/// Unity stores this as an integer, so keep the member order stable.
/// </summary>
public enum DeathType {
    /// <summary>
    /// Ragdoll when killed (if ragdoll object present)
    /// </summary>
    BudgetRagdoll,
    /// <summary>
    /// Just destroy object when killed
    /// </summary>
    InstantDestroy
}
