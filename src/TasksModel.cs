using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain data for one task entry; views read Description and isComplete.
/// </summary>
public class TasksModel
{
    public int ID;//ID where it is in the list.
    public string Description;//What is the description?
    public int Type;//Which task is it?
    public int Reward;//What is the reward?
    public bool isComplete;//Is it complete?
    public int duration;
}
