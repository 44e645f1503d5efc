/// <summary>
/// JSON reply of the maintain endpoint; a non-empty maintain blocks login.
/// </summary>
public class SvrMaintain
{
    public string maintain{ get; set; }
}
