/// <summary>
/// A target EnemyPositionMonitor tracks, reporting which kind of target it is.
/// </summary>
public interface IPositionMonitorTarget
{
    PositionMonitorTargetType MonitorType { get; }
}
