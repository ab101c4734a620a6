/*
 * Holds the data for one lane as a serializable record: its geometry points, connectors, width,
 * vehicle type, speed limit, density and links to neighbouring lanes. XML serialization writes
 * each field under the short element name given in its attribute.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TSLaneInfo {

    public enum VehicleType {
        Taxi,
        Bus,
        Light,
        Medium,
        Heavy,
        Train,
        Heavy_Machinery,
        Pedestrians
    };

    [XmlArray("a16"),XmlArrayItem("a17")]
    public List<Vector3> middlePoints = new List<Vector3>();
    [XmlElement("a14")]
    public Vector3 conectorA;
    [XmlElement("a15")]
    public Vector3 conectorB;
    [XmlElement("a18")]
    public float laneWidth = 2.5f;
    [XmlElement("a19", Type= typeof(int))]
    public VehicleType vehicleType = VehicleType.Pedestrians;
    [XmlElement("a20")]
    public float maxSpeed = 50;
    /// <summary>
    /// Not kept in step with points by this class; TSMainManager.Awake sets it to points.Length.
    /// </summary>
    [XmlElement("c1")]
    public int CountPoints;
    [XmlElement("c2")]
    public int CountConnectors;
    [XmlArray("a21"), XmlArrayItem("a22")]
    [SerializeField]
    public TSPoints[] points;
    [XmlArray("a23"), XmlArrayItem("a24")]
    [SerializeField]
    public TSLaneConnector[] connectors;
    /// <summary>
    /// Both side links start at -1 until a lane index is assigned.
    /// </summary>
    [XmlElement("a25")]
    public int laneLinkRight = -1;
    [XmlElement("a26")]
    public int laneLinkLeft = -1;
    [XmlElement("a27")]
    public float trafficDensity = 1;
    [XmlElement("a28")]
    public float totalOcupation;
    [XmlElement("a29")]
    public float totalDistance; //Length

}
