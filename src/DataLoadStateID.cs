/// <summary>
/// What a load step reports back: AllDataLoaded moves loading on to the next step, StillLoading
/// runs the same step again on the next frame.
/// </summary>
public enum DataLoadStateID
{
    StillLoading,
    AllDataLoaded,
}
