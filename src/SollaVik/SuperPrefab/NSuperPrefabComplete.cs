namespace SollaVik
{
    /// <summary>
    /// Every placeholder of one loader has been replaced. Dispatched with the loader's transform
    /// as the filter.
    /// </summary>
    public class NSuperPrefabComplete : Message
    {
    }
}
