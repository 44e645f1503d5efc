/// <summary>
/// Status values of a patch-list reply: newest means nothing to download, fail stops the launcher,
/// others list patches in url_list.
/// </summary>
public class SvrStatusType
{
        public static string    newest = "newest";
        public static string    upgrade = "upgrade";
        public static string    fail    = "fail";
}

public class SvrPatchUrl 
{
    public string link{ get; set; }
    public int size{ get; set; }
}

public class SvrPatchCfg
{
        public string           status;
        public SvrPatchUrl[]    url_list;
}
