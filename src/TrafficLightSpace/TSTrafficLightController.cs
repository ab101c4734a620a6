/*
 * Runs every registered traffic light's cycle. Start copies the static list filled by
 * TSTrafficLight.Awake into an array and clears it, so lights registered later are not driven.
 * Update counts each light's timer down and moves to the next step when it runs out. On a colour
 * change it frees or reserves the lane points the light guards and pushes the colour to the
 * shader.
 */
using UnityEngine;

namespace TrafficLightSpace
{
    public sealed class TSTrafficLightController : MonoBehaviour
    {
        TrafficLightInfo[] Lights;
        TrafficLightInfo tli;
        TSLight tsl;
        int count;

        private void Start()
        {
            Lights = TSTrafficLight.list.ToArray();
            TSTrafficLight.list = null;
            count = Lights.Length;
        }

        private void Update()
        {
            for (int i = 0; i < count; ++i)
            {
                tli = Lights[i];

                // Any overshoot below zero is dropped, because the timer is reset to the step's
                // full time rather than topped up.
                if (tli.curTimer <= 0)
                {
                    tsl = tli.lights[tli.lightToPlay];

                    // A step that repeats the previous colour only restarts the timer and touches
                    // neither points nor visuals.
                    if (tli.CurLightType != tsl.lightType)
                    {
                        tli.CurLightType = tsl.lightType;

                        // On green, every point is freed. Points with a connector also have their
                        // connector released.
                        if (tli.CurLightType == TrafficLightType.Green)
                        {
                            for (int x = 0; x < tli.CountPointsNormalLight; ++x)
                            {
                                var point = tli.pointsNormalLight[x];
                                if (point.isConnector == -1)
                                {
                                    point.point2.reservationID = 0;
                                }
                                else
                                {
                                    point.point2.reservationID = 0;
                                    point.connector2.connectorReservedByTrafficLight = false;
                                }
                            }
                        }
                        else if (tli.CurLightType == TrafficLightType.Red)
                        {
                            // Red writes the light's ID into each guarded point, and the spawner
                            // skips any point with a non-zero reservationID; connector points also
                            // flag their connector and drop the recorded car.
                            for (int x = 0; x < tli.CountPointsNormalLight; ++x)
                            {
                                var point = tli.pointsNormalLight[x];
                                point.point2.reservationID = tli.trafficLightID;
                                if (point.isConnector != -1)
                                {
                                    point.connector2.connectorReservedByTrafficLight = true;
                                    point.point2.carwhoReserved = null;
                                }
                            }
                        }
                        else if(tli.yellowLightsStopTraffic)
                        {
                            for (int x = 0; x < tli.CountPointsNormalLight; ++x)
                            {
                                var point = tli.pointsNormalLight[x];
                                point.point2.reservationID = tli.trafficLightID;
                                if (point.isConnector != -1)
                                {
                                    point.connector2.connectorReservedByTrafficLight = true;
                                    point.point2.carwhoReserved = null;
                                }
                            }
                        }


                        //включить визуализацию
                        if (tli.View.EnabledRenderer != tli.View.Data.isRenderer)
                        {
                            tli.View.EnabledRenderer = tli.View.Data.isRenderer;
                        }

                        if (tli.View.EnabledRenderer == 1)
                        {
                            // The enum's integer value goes to the shader as the colour index.
                            tli.View.material.SetInt(tli.View.idProperty, (int)tli.CurLightType);
                        }
                    }

                    // Wraps to the first step after the last; with 3 steps the order is 0, 1, 2,
                    // 0.
                    tli.lightToPlay = tli.lightToPlay + 1 == tli.CountLights ? 0 : tli.lightToPlay + 1;

                    tli.curTimer = tsl.lightTime;

                }
                else
                {
                    tli.curTimer -= TimeManager.TimeDeltaTime;
                }
            }
        }
    }
}
