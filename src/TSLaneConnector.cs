/// <summary>
/// Points that join one lane to another. A red light blocks the connector.
/// </summary>
[System.Serializable]
public class TSLaneConnector
{
    public TSPoints[] points;
    public bool connectorReservedByTrafficLight;
}
