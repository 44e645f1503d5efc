/*
 * Drives the launch scene: it reconciles installed patches with the package version, unpacks
 * bundled assets on first run, then chains coroutines that show an announcement, query the version
 * server, download and unpack each patch in order, check for maintenance and load SceneLogin.
 * Network failures and server notices all go through one shared confirm dialog, whose OK usually
 * restarts the failed step. The version field is shared state: it picks which patches the server
 * offers and is raised after each installed patch. Unpacking runs on a worker thread that a
 * coroutine polls through one-element arrays.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneLaunch : MonoBehaviour 
{
    private string                  patchHome       = null;
    private GameObject              canvas          = null;
    private GameObject              goProgress      = null;
    private Image                   imgProgressFg   = null;
    private Text                    txtProgress     = null;
    private Text                    txtStatus       = null;

    /// <summary>
    /// Suffixes cycled by Update after the status text, from no dots to three, each three
    /// characters long.
    /// </summary>
    private string[]                statusSymbol    = { "   ", ".  ", ".. ", "..." };
    private int                     lastSymbol      = 0;
    private DateTime                lastUpdateTime  = DateTime.Now;
    private string                  status          = string.Empty;
    /// <summary>
    /// Current game version, shown as 1.0.N; GetPatchListAsync sends it to the server, so it is
    /// updated after every installed patch.
    /// </summary>
    private int                     version         = 0;

    /// <summary>
    /// Version server base; the VERSIONSVRURL environment variable overrides the default when set,
    /// and the announce and maintain paths are appended to it.
    /// </summary>
    static string VERSIONSVRURL = Environment.GetEnvironmentVariable("VERSIONSVRURL") ?? "http://203.0.113.8:7051";
    static string ANNOUNCEURL = "/cgi-bin/announce.py";
    static string MAINTAINURL = "/cgi-bin/maintain.py";
    Image imgCover = null;

    /// <summary>
    /// Returns null instead of throwing when the path is missing; callers that chain GetComponent
    /// on the result rely on the child existing.
    /// </summary>
    GameObject GetChild(GameObject parent, string path)
    {
        Transform t = parent.transform.Find(path);
        if (t == null)
            return null;
        else
            return t.gameObject;
    }

    /// <summary>
    /// All UI references are looked up before the coroutine chain starts, since every later step
    /// writes to them. The cover starts 90% opaque and Update fades it, and the patch folder is
    /// created so the unpack steps have a target.
    /// </summary>
    void Start()
    {
        patchHome       = Application.persistentDataPath + "/patches";
        canvas          = GameObject.Find("Canvas");
        goProgress      = GetChild(canvas, "goProgress");
        txtProgress     = GetChild(goProgress, "txtProgress").GetComponent<Text>();
        imgProgressFg   = GetChild(goProgress, "imgProgressFg").GetComponent<Image>();
        txtStatus       = GetChild(canvas, "txtStatus").GetComponent<Text>();
        
        imgCover = GetChild(canvas, "imgCover").GetComponent<Image>();
        imgCover.color = new Color(0,0,0,0.9f);

        if (!Directory.Exists(patchHome))
            Directory.CreateDirectory(patchHome);

        StartCoroutine(StartAsync());
    }

    IEnumerator StartAsync()
    {
        // The higher version is shown and used for the server query. If the package is newer than
        // the installed patches, e.g. package 5 and patches 3, the patches are older than the
        // package and are deleted first.
        int patchVersion = GameVersion.GetInstalledPatchVersion();
        int packageVersion = GameVersion.GetPackageVersion();

        UpdateGameVersion(Math.Max(patchVersion, packageVersion));
        if (packageVersion > patchVersion)
            yield return StartCoroutine(CleanupAllPatchAsync());

        // Runs strictly in order: cleanup, first-run asset unpack, then the announcement, which
        // continues the chain itself.
        yield return StartCoroutine(DecompressStreamingAssets());
        yield return StartCoroutine(DisplayAnnounceAsync());
    }

    /// <summary>
    /// Resets the dots to their first frame; an empty status clears the text and also stops Update
    /// from animating it.
    /// </summary>
    void UpdateLaunchStatus(string status)
    {
        this.status     = status;
        lastUpdateTime  = DateTime.Now;
        lastSymbol      = 0;

        if (string.IsNullOrEmpty(status))
            txtStatus.text = string.Empty;
        else
            txtStatus.text = status + statusSymbol[lastSymbol];
    }

    void Update()
    {
        if (!string.IsNullOrEmpty(status))
        {
            // Advances one dot frame once the elapsed milliseconds exceed 300, wrapping from the
            // fourth frame back to the first.
            if ((DateTime.Now - lastUpdateTime).Milliseconds > 300)
            {
                lastSymbol++;
                if (lastSymbol >= statusSymbol.Length)
                    lastSymbol = 0;
                txtStatus.text = status + statusSymbol[lastSymbol];
                lastUpdateTime = DateTime.Now;
            }
        }

        // Fades the cover by 0.01 alpha per frame, so from 0.9 it clears in about 90 frames.
        if (imgCover.color.a > 0f)
            imgCover.color -= new Color(0f, 0f, 0f, 0.01f);
    }

    /// <summary>
    /// Old listeners are removed first so a reused dialog never fires an earlier step's callback.
    /// Clearing the status stops the dots while the dialog waits.
    /// </summary>
    void PromptConfirmInfo(string info, UnityAction action)
    {
        GameObject goDialog = GetChild(canvas, "goDialog");
        goDialog.SetActive(true);
        Text txtInfo = GetChild(goDialog, "txtContent").GetComponent<Text>();
        txtInfo.text = info;
        Button btnOk = GetChild(goDialog, "btnOk").GetComponent<Button>();
        btnOk.onClick.RemoveAllListeners();
        btnOk.onClick.AddListener(() =>
        {
            goDialog.SetActive(false);
            action();
        });
        UpdateLaunchStatus(string.Empty);
    }

    void UpdateGameVersion(int version)
    {
        this.version = version;
        Text txtVersion = GetChild(canvas, "txtVersion").GetComponent<Text>();
        // E.g. version 12 is shown as 1.0.12.
        txtVersion.text = "1.0." + version;
    }

    IEnumerator DisplayAnnounceAsync()
    {
        UpdateLaunchStatus("connecting to version server");
        var www = new WWW(VERSIONSVRURL + ANNOUNCEURL);
        yield return www;

        // An empty or non-JSON reply counts as unreachable; OK retries the whole announcement
        // step.
        if (string.IsNullOrEmpty(www.text) || !IsJson(www.text))
        {
            PromptConfirmInfo("Failed to connect to server. Please check your network setting and retry!",
                    () => StartCoroutine(DisplayAnnounceAsync()));
            yield break;
        }
   
        var svrAnnounce = JsonMapper.ToObject<SvrAnnounce>(www.text);
        string announce = svrAnnounce.announcement;
        // With no announcement the chain goes straight to the patch check.
        if (string.IsNullOrEmpty(announce))
        {
            StartCoroutine(GetPatchListAsync());
            yield break;
        }

        // Turns the &lt and &gt markers back into angle brackets before display.
        announce = announce.Replace("&lt", "<");
        announce = announce.Replace("&gt", ">");
        GameObject goAnnounce = GetChild(canvas, "goAnnounce");
        // Without an announcement panel the chain stops here.
        if (goAnnounce == null)
            yield break;

        goAnnounce.SetActive(true);
        var txtAnnounce = GetChild(goAnnounce, "txtAnnounce").GetComponent<Text>();
        txtAnnounce.text = announce;
        var btnOk = GetChild(goAnnounce, "btnOk").GetComponent<Button>();
        // Closing the announcement is what continues the launch into the patch check.
        btnOk.onClick.AddListener(() =>
        {
            goAnnounce.SetActive(false);
            StartCoroutine(GetPatchListAsync());
        });
        UpdateLaunchStatus(string.Empty);
    }

    IEnumerator GetPatchListAsync()
    {
        UpdateLaunchStatus("checking game updates");
        // Asks for patches beyond the current version field.
        string url = GetPatchListUrl(version);
        var www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.text) || !IsJson(www.text))
        {
            PromptConfirmInfo("Failed to get game updates. Please check your network setting and retry!",
                () => StartCoroutine(GetPatchListAsync()));
            yield break;
        }
        var svrPatchCfg = JsonMapper.ToObject<SvrPatchCfg>(www.text);
        
        // newest skips downloading and goes to the server status check; fail gives an OK that only
        // hides the dialog; any other status is treated as a patch list.
        if (svrPatchCfg.status == SvrStatusType.newest)
        {
            yield return StartCoroutine(GetServerStatusAsync());
            yield break;
        }

        if (svrPatchCfg.status == SvrStatusType.fail)
        {
            PromptConfirmInfo("We've published new version. Please download and install!",
                () => { });
            yield break;
        }

        // The prompt shows the sum of all listed patch sizes; accepting starts downloading at the
        // first entry.
        int totalDownloadSize = SumPatchSize(svrPatchCfg, svrPatchCfg.url_list.Length);
        string showSize = GetPatchSizeStr(totalDownloadSize);
        PromptConfirmInfo(string.Format("New update is available.\n Download it now? (total size is <color=green>{0}</color>)", showSize),
                        () => StartCoroutine(DownloadPatch(svrPatchCfg, 0)));
    }

    /// <summary>
    /// Builds the patch-list query with the platform fixed to android; UpdateChecker uses it too.
    /// </summary>
    public static string GetPatchListUrl(int version)
    {
        string url = "/cgi-bin/version.py?version={0}&&platform=android";
        return VERSIONSVRURL + string.Format(url, version);
    }

    // A proxy's error page, or any other answer that is not JSON, counts as no answer.
    public static bool IsJson(string text)
    {
        try
        {
            JsonMapper.ToObject(text);
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }

    /// <summary>
    /// Adds the sizes of the first patchNum entries; passing the list length gives the total.
    /// </summary>
    int SumPatchSize(SvrPatchCfg svrPatchCfg, int patchNum)
    {
        int totalSize = 0;
        for (int i = 0; i < patchNum; ++i)
            totalSize += svrPatchCfg.url_list[i].size;
        return totalSize;
    }

    /// <summary>
    /// Above 1 MiB shows megabytes with the N format's two decimals, e.g. 3145728 gives 3.00M;
    /// otherwise whole kilobytes by integer division, e.g. 512000 gives 500K.
    /// </summary>
    string GetPatchSizeStr(int size)
    {
        if (size > 1024 * 1024)
            return string.Format("{0:N}M", size/1024.0f/1024.0f);
        else
            return string.Format("{0}K", size/1024);
    }

    /// <summary>
    /// Installs patches one at a time by calling itself with the next index; past the last one it
    /// moves to the server status check. Each failure prompt retries the same index, so patches
    /// already installed are not fetched again.
    /// </summary>
    IEnumerator DownloadPatch(SvrPatchCfg svrPatchCfg, int patchIndex)
    {
        int totalPatchNum = svrPatchCfg.url_list.Length;
        if (patchIndex >= totalPatchNum)
        {
            StartCoroutine(GetServerStatusAsync());
            yield break;
        }

        string  packageName    = string.Format("package({0}/{1})", patchIndex + 1, totalPatchNum);
        int     curPatchSize   = svrPatchCfg.url_list[patchIndex].size;
        string  link           = svrPatchCfg.url_list[patchIndex].link;
        UpdateLaunchStatus("downloading " + packageName);
        goProgress.SetActive(true);
 
        int downloadedSize   = SumPatchSize(svrPatchCfg, patchIndex);
        int totalDownloadSize = SumPatchSize(svrPatchCfg, svrPatchCfg.url_list.Length);
        var www = new WWW(link);
        string totalSizeStr = GetPatchSizeStr(curPatchSize);
        // Polls every 20 ms; progress covers the current patch only, scaled from its listed size.
        while (!www.isDone)
        {
            imgProgressFg.fillAmount = www.progress;
            string curSizeStr = GetPatchSizeStr((int)(curPatchSize * www.progress));
            txtProgress.text = string.Format("{0} / {1}", curSizeStr, totalSizeStr);
            yield return new WaitForSeconds(0.02f);
        }

        // A byte count different from the listed size counts as a failed download.
        if (www.bytesDownloaded != curPatchSize)
        {
            www.Dispose();
            www = null;
            string info = "Failed to download " + packageName + ". Please check your network setting and retry!";
            PromptConfirmInfo(info, () => StartCoroutine(DownloadPatch(svrPatchCfg, patchIndex)));
            yield break;
        }

        byte[] zipBuffer = www.bytes;
        www.Dispose();
        www = null;

        // A one-element array because an iterator method cannot take ref or out parameters; the
        // unpack step writes 0 on success.
        int[] ret = new int[1];
        string statusInfo = "decompressing " + packageName;
        yield return StartCoroutine(DecompressBufferToPatchHome(zipBuffer, statusInfo, ret));
        if (ret[0] != 0) 
        {
            string info = "Failed to decompress " + packageName + ". Retry now?";
            PromptConfirmInfo(info, () => StartCoroutine(DownloadPatch(svrPatchCfg, patchIndex)));
            yield break;
        }
        UpdateLaunchStatus("decompression finished");

        // The version comes from the link's file name between the last underscore and the last
        // dot, e.g. patch_12.zip: pos1 5, pos2 8, Substring(6, 2) gives 12. It is saved as
        // installed and shown before the next patch starts.
        int pos1 = link.LastIndexOf('_');
        int pos2 = link.LastIndexOf('.');
        string versionStr = link.Substring(pos1 + 1, pos2-pos1-1);
        int versionNum = int.Parse(versionStr);
        GameVersion.SetInstalledPatchVersion(versionNum);
        UpdateGameVersion(versionNum);

        yield return StartCoroutine(DownloadPatch(svrPatchCfg, patchIndex+1));
    }

    /// <summary>
    /// Hides the progress bar and asks whether the game server is under maintenance; a failed reply
    /// or a maintenance notice sends OK back to the patch check, otherwise the login scene loads.
    /// </summary>
    IEnumerator GetServerStatusAsync()
    {
        goProgress.SetActive(false);
        UpdateLaunchStatus("checking game server status");
        var www = new WWW(VERSIONSVRURL + MAINTAINURL);
        yield return www;

        if (string.IsNullOrEmpty(www.text) || !IsJson(www.text)) 
        {
            PromptConfirmInfo("Failed to get server status. Please check your network setting and retry!", 
                () => StartCoroutine(GetPatchListAsync()));
            yield break;
        }

        var svrMaintain = JsonMapper.ToObject<SvrMaintain>(www.text);
        string maintain = svrMaintain.maintain;
        if (!string.IsNullOrEmpty(maintain))
        {
            maintain = maintain.Replace("&lt", "<");
            maintain = maintain.Replace("&gt", ">");

            PromptConfirmInfo(maintain, () => StartCoroutine(GetPatchListAsync()));
            yield break;
        }

        UpdateLaunchStatus("prepare for logining");
        SceneManager.LoadSceneAsync("SceneLogin");
    }

    IEnumerator CleanupAllPatchAsync()
    {
        string[] files = Directory.GetFiles(patchHome, "*", SearchOption.AllDirectories);
        // Status updates about ten times, e.g. 25 files give 25/10 = 2, so every second file
        // yields a frame.
        int updatePerNum = Math.Max(files.Length/10, 1);
        for (int i = 0; i < files.Length; i++)
        {
            var filePath = files[i];
            File.Delete(filePath);
            if (i % updatePerNum == 0) 
            {
                UpdateLaunchStatus(string.Format("Clan up old patches {0:N}%", i*100.0f/files.Length));
                yield return new WaitForSeconds(0.02f);   
            }
        }
        // The installed-version record is removed after the files.
        GameVersion.RemoveInstalledPatchVersionFile();
    }

    /// <summary>
    /// Starts the unpack on a worker thread and polls every 20 ms. compressRet holds the sentinel
    /// -9999999 until the thread writes its result, which ends the loop; decompressedFileNum[0] is
    /// read as the count of unpacked files for the percentage.
    /// </summary>
    IEnumerator DecompressBufferToPatchHome(byte[] zipBuffer, string statusInfo, int[] ret)
    {
        int[] decompressedFileNum = new int[1];
        int totalFileNum = Uncompress.getTotalFilesNum(zipBuffer);

        int[] compressRet = { -9999999 };
        PatchDecompressThread.Start(zipBuffer, patchHome + "/", decompressedFileNum, compressRet);
        while (compressRet[0] == -9999999)
        {
            // 100L keeps the multiplication in long arithmetic so large file counts cannot
            // overflow int.
            UpdateLaunchStatus(String.Format("{0} {1}%", statusInfo, decompressedFileNum[0] * 100L/totalFileNum));
            yield return new WaitForSeconds(0.02f);
        }

        // Only a result of 1 counts as success, reported as 0; anything else becomes -1 and is
        // logged.
        ret[0] = compressRet[0] == 1 ? 0 : -1;
        if (compressRet[0] != 1)
            GameLog.Instance().LogError(string.Format("failed to decompress. ret {0}. status {1}", compressRet[0], statusInfo));
    }

    /// <summary>
    /// Unpacks assets.7z from StreamingAssets into the patch folder, skipping the work when the
    /// AssetBundle file already exists there.
    /// </summary>
    IEnumerator DecompressStreamingAssets()
    {
        string relativePath = "/AssetBundle/AssetBundle";
        string fileMark = PathUtil.GetPatchPath(relativePath);
        if (File.Exists(fileMark))
            yield break;

        string url = PathUtil.GetStreamingAssetPath("/assets.7z");

        var www = new WWW(url);
        yield return www;
        var zipBuffer = www.bytes;
        www.Dispose();

        // A missing or empty archive leaves nothing to unpack.
        if (zipBuffer == null || zipBuffer.Length <= 0)
            yield break;

        int[] ret = new int[1];
        string statusInfo = "decompress assets in installer";
        yield return StartCoroutine(DecompressBufferToPatchHome(zipBuffer, statusInfo, ret));
    }
}

/// <summary>
/// Carries the unpack arguments to the worker thread; Start writes the library's result into
/// compressRet[0] when it returns, which is what the polling coroutine waits for.
/// </summary>
class PatchDecompress
{
    public byte[]   zipBuffer         = null;
    public string   outPath           = null;
    public int[]    decompressedFileNum;
    public int[]    compressRet;

    public void Start() 
    {
        compressRet[0] = lzma.doDecompress7zip(null, outPath, decompressedFileNum, false, true, null, zipBuffer);
    }
}

class PatchDecompressThread
{
    /// <summary>
    /// Copies the arguments into a PatchDecompress and runs its Start on a new thread; the shared
    /// arrays, not the returned thread, carry progress and result back.
    /// </summary>
    public static System.Threading.Thread Start(byte[] buffer, string outPath, int[] decompressedFileNum, int[] compressRet)
    {
        var patchDecompress                 = new PatchDecompress();
        patchDecompress.zipBuffer           = buffer;
        patchDecompress.outPath             = outPath;
        patchDecompress.decompressedFileNum = decompressedFileNum;
        patchDecompress.compressRet         = compressRet;

        ThreadStart ts = new ThreadStart(patchDecompress.Start);
        System.Threading.Thread t = new System.Threading.Thread(ts);
        t.Start();
        return t;
    }
}
