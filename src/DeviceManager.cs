/*
 * Reads three inspector-assigned text assets and turns them into display strings: a version label,
 * a filtered change log, and the app's bundle version. The version asset holds a marker and a
 * label joined by "##". GetCurrentLog uses the part before the "##" to cut the log off where that
 * marker first appears. SP is set in Awake, so other scripts reach the latest instance statically.
 */
using UnityEngine;
using System.IO;

public class DeviceManager : MonoBehaviour
{
    public TextAsset logTextAsset;
    public TextAsset versionTextAsset;
    public TextAsset bundleTextAsset;

    public static DeviceManager SP;

    void Awake()
    {
        SP = this;
    }

    void Update()
    {

    }

    public string GetCurrentLog()
    {
        if (logTextAsset == null)
            return "Log data TextAsset is null";

        TextReader logReader = new StringReader(logTextAsset.text);
        string log = logReader.ReadToEnd();
        if (string.IsNullOrEmpty(log))
            return "Log string is null";

        // With a version text like "abc##1.2" the marker is "abc". Everything from its first
        // occurrence in the log onward is dropped, together with the one character before it.
        string lastNumberStr = GetLastCommitNumber();
        if (!string.IsNullOrEmpty(lastNumberStr))
        {
            if (log.Contains(lastNumberStr))
            {
                int lastValueIndex = log.IndexOf(lastNumberStr);

                if (lastValueIndex != 0)
                    log = log.Substring(0, lastValueIndex - 1);
                else
                    log = string.Empty;
            }
        }

        string displayStr = string.Empty;
        // Only lines carrying "##" survive, minus everything up to and including the mark, each
        // followed by a blank line. Lines mentioning Merge are skipped even when marked.
        string[] logLines = log.Split('\n');
        for (int i = 0; i < logLines.Length; ++i)
        {
            if (logLines[i].Contains("Merge"))
                continue;

            if (logLines[i].Contains("##"))
            {
                int markIndex = logLines[i].IndexOf("##");
                displayStr += logLines[i].Substring(markIndex + 2) + "\n\n";
            }
        }

        return displayStr;
    }

    public string GetVersionText()
    {
        if (versionTextAsset == null)
            return "Version textAsset is null";

        TextReader versionReader = new StringReader(versionTextAsset.text);
        string version = versionReader.ReadToEnd();
        if (string.IsNullOrEmpty(version))
            return "Vesion string is null";

        // For "abc##1.2" this returns "1.2". Without any "##", IndexOf gives -1 and the text from
        // its second character on is returned.
        int markIndex = version.IndexOf("##");
        return version.Substring(markIndex + 2);
    }

    private string GetLastCommitNumber()
    {
        if (versionTextAsset == null)
            return string.Empty;

        TextReader versionReader = new StringReader(versionTextAsset.text);
        string version = versionReader.ReadToEnd();
        if (string.IsNullOrEmpty(version))
            return string.Empty;

        int markIndex = version.IndexOf("##");
        // If there is no "##", markIndex is -1 and Substring throws.
        return version.Substring(0, markIndex);
    }

    public string GetBundleVersion()
    {
        return Application.version;
    }
}
