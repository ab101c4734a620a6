/*
 * These Xunit tests cover a traffic light in the example scene. They step frames and check the
 * current colour, and check that lane and connector points are reserved with the light's ID on
 * yellow and released on green. They also check the colour index written into the view's own
 * material. Separate tests cover a custom cycle with repeated red and with yellowLightsStopTraffic
 * off, and a light built on a RenderOnDistance object with an added entry.
 */
using System.Collections.Generic;
using OptimizeOnDistance;
using TrafficLightSpace;
using UnityEngine;
using Xunit;

public class LightTests
{
    /// <summary>
    /// The light writes its colour into this property, read back as an int that equals the
    /// TrafficLightType value.
    /// </summary>
    static readonly int TypeColor = Shader.PropertyToID("_TypeColor");

    [Fact]
    public void TheLightCyclesItsColoursOverLaneAndConnectorPoints()
    {
        ExampleScene.Build();
        var light = ExampleScene.Light;
        var renderer = light.View.Data.Renderer;
        var lanePoint = ExampleScene.Manager.lanes[0].points[100];
        var connector = ExampleScene.Manager.lanes[0].connectors[0];
        var connectorPoint = connector.points[1];
        // The point and connector are pre-reserved so the first green frame can be seen clearing
        // both.
        connectorPoint.reservationID = 5;
        connector.connectorReservedByTrafficLight = true;
        Engine.Frame();

        Assert.True(renderer.GetComponent<TSTrafficLight>() == null);
        Assert.Same(lanePoint, light.pointsNormalLight[0].point2);
        Assert.Equal(TrafficLightType.Green, light.CurLightType);
        Assert.Equal(0, lanePoint.reservationID);
        Assert.Equal(0, connectorPoint.reservationID);
        Assert.False(connector.connectorReservedByTrafficLight);
        Assert.Equal((int)TrafficLightType.Green, light.View.material.GetInt(TypeColor));
        // The light is expected to paint its own material copy rather than the renderer's shared
        // one.
        Assert.NotSame(renderer.sharedMaterial, light.View.material);

        // A car is placed on the reserved point. After about 4 s of green, yellow is expected to
        // reserve both points with the light's ID and drop that car. Red then follows after one
        // more second, and green again after 4 more, with lightToPlay at 1.
        connectorPoint.carwhoReserved = new GameObject("Car").AddComponent<TSNavigation>();
        Host.Frames(4.1f);
        Assert.Equal(TrafficLightType.Yellow, light.CurLightType);
        Assert.Equal(light.trafficLightID, lanePoint.reservationID);
        Assert.Equal(light.trafficLightID, connectorPoint.reservationID);
        Assert.True(connector.connectorReservedByTrafficLight);
        Assert.Null(connectorPoint.carwhoReserved);
        Assert.Equal((int)TrafficLightType.Yellow, light.View.material.GetInt(TypeColor));

        Host.Frames(1f);
        Assert.Equal((int)TrafficLightType.Red, light.View.material.GetInt(TypeColor));
        Host.Frames(4.1f);
        Assert.Equal(TrafficLightType.Green, light.CurLightType);
        Assert.Equal(0, lanePoint.reservationID);
        Assert.Equal(1, light.lightToPlay);
    }

    [Fact]
    public void TheSameColourTwiceOnlyExtendsItAndYellowMayLeaveTraffic()
    {
        ExampleScene.Build();
        var light = ExampleScene.Light;
        light.lights = new[]
        {
            new TSLight { lightType = TrafficLightType.Red, lightTime = 1 },
            new TSLight { lightType = TrafficLightType.Red, lightTime = 1 },
            new TSLight { lightType = TrafficLightType.Yellow, lightTime = 1 }
        };
        light.CountLights = 3;
        // The two red entries are 1 s each. Clearing the reservation after the first frame shows
        // the second red does not reserve again. With yellowLightsStopTraffic off, the yellow
        // leaves the point unreserved.
        light.yellowLightsStopTraffic = false;
        var lanePoint = ExampleScene.Manager.lanes[0].points[100];
        Engine.Frame();
        Assert.Equal(light.trafficLightID, lanePoint.reservationID);

        lanePoint.reservationID = 0;
        Host.Frames(1.05f);
        Assert.Equal(2, light.lightToPlay);
        Assert.Equal(0, lanePoint.reservationID);

        Host.Frames(1.1f);
        Assert.Equal(TrafficLightType.Yellow, light.CurLightType);
        Assert.Equal(0, lanePoint.reservationID);
        Assert.Equal((int)TrafficLightType.Yellow, light.View.material.GetInt(TypeColor));
    }

    [Fact]
    public void ALightOnDistanceTakesItsRenderDataAndAnAddedEntryPlays()
    {
        ExampleScene.Build();
        // Activating the object hands RenderOnDistance's data to the light's view. AddLight
        // appends a 1 s red, so the red plays after the first green second, and green follows
        // again after about another second.
        var go = ExampleScene.Make("Far light", Vector3.zero);
        var onDistance = go.AddComponent<RenderOnDistance>();
        onDistance.data = new RenderData { Renderer = go.AddComponent<Renderer>() };
        var light = go.AddComponent<TSTrafficLight>();
        light.info = new TrafficLightInfo();
        light.lights = new List<TSLight> { new TSLight { lightType = TrafficLightType.Green, lightTime = 1 } };
        go.SetActive(true);
        light.AddLight(TrafficLightType.Red, 1);
        var info = light.info;
        Assert.Same(onDistance.data, info.View.Data);

        Engine.Frame();
        Host.Frames(1.05f);
        Assert.Equal(TrafficLightType.Red, info.CurLightType);
        Assert.Equal(0, info.View.material.GetInt(TypeColor));
        Host.Frames(1.1f);
        Assert.Equal(TrafficLightType.Green, info.CurLightType);
    }
}
