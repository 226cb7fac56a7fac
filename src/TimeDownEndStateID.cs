/// <summary>
/// What a countdown meter does when it runs out.
/// </summary>
public enum TimeDownEndStateID
{
    ShowExpired,
    DeleteMe,
}
