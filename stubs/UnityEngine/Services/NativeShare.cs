// Stand-in for the NativeShare plug-in (the OS share sheet): records and prints what would be shared.
// As the plug-in does, AddFile logs an error and skips a file that does not exist.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NativeShare
{
    public class SharedItem
    {
        public List<string> files = new List<string>();
        public string subject = "";
        public string text = "";
    }

    // Every Share() so far, oldest first.
    public static readonly List<SharedItem> Shared = new List<SharedItem>();

    private readonly SharedItem item = new SharedItem();

    public NativeShare AddFile(string filePath, string mime = null)
    {
        if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            item.files.Add(filePath);
        else
            Debug.LogError("Share Error: file does not exist at path or permission denied: " + filePath);
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        item.subject = subject ?? "";
        return this;
    }

    public NativeShare SetText(string text)
    {
        item.text = text ?? "";
        return this;
    }

    public void Share()
    {
        if (item.files.Count == 0 && item.subject.Length == 0 && item.text.Length == 0)
        {
            Debug.LogError("Share Error: attempting to share nothing!");
            return;
        }
        Shared.Add(item);
        UnityEngine.PlayerLoop.Log("[Share] files: " + string.Join(", ", item.files) + " | subject: " + item.subject + " | text: " + item.text);
    }
}
