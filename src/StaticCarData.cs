/// <summary>
/// The built-in table of car types. Cars are read through ArrayIndexAccessCars.
/// </summary>
public static class StaticCarData
{
    public class InformationCar
    {
        public string PrefabName;
        public bool UsedInDefaultTraffic;

        public UnityEngine.GameObject GetPrefabCar()
        {
            // Finds the prefab by name in the scene's PrefabsData, so PrefabName must match a
            // prefab object's name.
            return PrefabsData.Get(PrefabName);
        }
    }

    public static InformationCar[] Cars =
    {
        new InformationCar { PrefabName = "Sedan", UsedInDefaultTraffic = true },
        new InformationCar { PrefabName = "Taxi", UsedInDefaultTraffic = true },
        new InformationCar { PrefabName = "PoliceCar", UsedInDefaultTraffic = false }
    };

    /// <summary>
    /// Holds indices into Cars. CountCars is the length of this array, 3 here, and not of Cars
    /// itself.
    /// </summary>
    public static int[] ArrayIndexAccessCars = { 0, 1, 2 };

    public static int CountCars
    {
        get { return ArrayIndexAccessCars.Length; }
    }
}
