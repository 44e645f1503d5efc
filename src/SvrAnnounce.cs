/// <summary>
/// JSON reply of the announce endpoint; an empty announcement skips the notice.
/// </summary>
public class SvrAnnounce
{
    public string announcement{ get; set; }
}
