/// <summary>
/// Outcome of connecting cloud save with Facebook, as the settings modal shows it.
/// </summary>
public enum CloudConnectResultID
{
    Success,
    Fail
}
