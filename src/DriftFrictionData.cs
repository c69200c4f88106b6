/*
 * Friction tuning for drifting; the same values as any friction debuff, kept as its own asset type.
 */
public class DriftFrictionData : FrictionDebuffData
{
}
