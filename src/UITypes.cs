using UnityEngine;

public interface IController
{
}

/// <summary>
/// Description of one item category.
/// </summary>
public class CategoryData
{
}

public enum BonusType
{
    ByTime
}
