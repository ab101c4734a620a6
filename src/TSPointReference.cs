/// <summary>
/// Names a point by indices: a point of lane, or, when isConnector is not -1, a point of that
/// lane's connector isConnector. Init resolves the indices to the objects.
/// </summary>
[System.Serializable]
public class TSPointReference
{
    public int lane;
    public int point;
    public int isConnector = -1;

    public TSPoints point2;
    public TSLaneConnector connector2;

    public void Init(TSMainManager manager)
    {
        var currentLane = manager.lanes[lane];
        if (isConnector == -1)
        {
            point2 = currentLane.points[point];
        }
        else
        {
            connector2 = currentLane.connectors[isConnector];
            point2 = connector2.points[point];
        }
    }
}
