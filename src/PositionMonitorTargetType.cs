/// <summary>
/// Kinds of target EnemyPositionMonitor tracks; Enemy is the only kind.
/// </summary>
public enum PositionMonitorTargetType
{
    Enemy,
}
