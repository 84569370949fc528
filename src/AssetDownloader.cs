/*
 * Serializes asset downloads so only one runs at a time, and reports each result through an (ok,
 * name or pattern, paths) callback. LoadFile fetches one named asset and LoadFiles fetches every
 * asset whose metadata name matches a regex. A call made while a load is running is queued, and
 * each finished coroutine starts the next queued request. On Start, and on resume from pause, it
 * loads the "COPPA" asset and sets IsCOPPASegment from that file's text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections;
using UnityEngine;
using System;
using System.IO;
using Ralriro;
using Ralriro.Assets;

public class AssetDownloader : SingletonMonoBehaviour<AssetDownloader, SingletonPolicyDontDestroy> {
    /// <summary>
    /// Queued call; fileName holds either an asset name or a regex pattern, and isSingleFile picks
    /// LoadFile over LoadFiles when it is replayed.
    /// </summary>
    private class DownloadRequest {
        public string fileName;
        public Action<bool, string, string[]> callback;
        public bool isSingleFile;
    }

    /// <summary>
    /// True from the start of a load coroutine until just before it hands off to the next queued
    /// request; while set, new calls are queued instead of started.
    /// </summary>
    private bool m_isLoading;
    private Queue<DownloadRequest> m_queue = new Queue<DownloadRequest>();

    /// <summary>
    /// Set only after the COPPA file loads, so a failed load leaves the check open to run again on
    /// resume.
    /// </summary>
    public bool IsCOPPASegmentCheckComplete               { get; private set; }
    public bool IsCOPPASegment                            { get; private set; }


    void Start() {
        CheckIsCOPPASegment();
    }

    /// <summary>
    /// Starts the load at once when idle; otherwise queues it, and the callback runs only after
    /// every earlier request finishes.
    /// </summary>
    public void LoadFile(string fileName, Action<bool, string, string[]> callback) {
        if (m_isLoading) {
            m_queue.Enqueue(new DownloadRequest { fileName = fileName, callback = callback, isSingleFile = true });
        } else {
            StartCoroutine(DoLoadFile(fileName, callback));
        }
    }

    IEnumerator DoLoadFile(string fileName, Action<bool, string, string[]> callback) {
        m_isLoading = true;
        bool isLoaded = false;
        bool isLoadingFailed = false;
        StringList list = new StringList();
        string errCode = string.Empty;
        list.Add(fileName);
        // Only the success and error callbacks matter here; the progress callback is ignored, and
        // the error code is kept in errCode but not passed on.
        Hatch.ServiceAssets.Load(list,
                        (StringDict m) => { isLoaded = true; },
                        (StringList f, StringList g, ErrorCode c, string err) => { isLoadingFailed = true; errCode = err; },
                        (StringDict a, StringList b, double c, double d) => { });
        // Polls once per frame until one of the two callbacks has fired.
        while (!isLoaded && !isLoadingFailed)
            yield return null;
        // On success the single path from ServiceAssets.Get is returned; on failure the array is
        // empty, never null.
        if (callback != null) {
            if (isLoaded)
                callback(true, fileName, new string[] { Hatch.ServiceAssets.Get(fileName) });
            else
                callback(false, fileName, new string[0]);
        }
        // Cleared before HandleNextRequest so that the dequeued request starts its coroutine
        // instead of being queued again.
        m_isLoading = false;
        if (m_queue.Count > 0) {
            HandleNextRequest();
        }
    }

    /// <summary>
    /// fileNameMask is a regular expression, matched against asset names from the metadata.
    /// </summary>
    public void LoadFiles(string fileNameMask, Action<bool, string, string[]> callback) {
        if (m_isLoading) {
            m_queue.Enqueue(new DownloadRequest { fileName = fileNameMask, callback = callback });
        } else {
            StartCoroutine(DoLoadFiles(fileNameMask, callback));
        }
    }
    /// <summary>
    /// Plain copy of one metadata entry's fields.
    /// </summary>
    struct RalriroAssetsInfo {
        public string Name;
        public string Hash;
        public string CdnUrl;
        public uint   Size;
    }
    /// <summary>
    /// Copies each entry into a new Dictionary under the same key.
    /// </summary>
    private Dictionary<string, RalriroAssetsInfo> ConvertRalriroDictToNet(AssetsInfoDict dict) {
        Dictionary<string, RalriroAssetsInfo> res = new Dictionary<string, RalriroAssetsInfo>();
        foreach (var pair in dict) {
            var info = new RalriroAssetsInfo();
            info.Name   = pair.Value.Name;
            info.CdnUrl = pair.Value.CdnUrl;
            info.Hash   = pair.Value.Hash;
            info.Size   = pair.Value.Size;
            res.Add(pair.Key, info);
        }
        return res;

    }
        IEnumerator DoLoadFiles(string fileNamePattern, Action<bool, string, string[]> callback) {
        m_isLoading = true;
        bool isLoaded = false;
        bool isLoadingFailed = false;
        Dictionary<string, RalriroAssetsInfo> meta = null;
        // The metadata must load first, because the file list is built from its names.
        Hatch.ServiceAssets.LoadMetadata((AssetsInfoDict m) => { isLoaded = true; meta = ConvertRalriroDictToNet(m); }, (StringList f, StringList g, ErrorCode h, string err) => { isLoadingFailed = true; });
        while (!isLoaded && !isLoadingFailed)
            yield return null;
        if (isLoaded) {
            // IsMatch is unanchored, so the pattern "cfg" also selects "mycfg.json" unless ^ and $
            // are used.
            Regex regex = new Regex(fileNamePattern);
            // Matched names only; keys of the metadata dictionary are not used.
            string[] filesToLoad = meta.Where(x => regex.IsMatch(x.Value.Name)).Select(x => x.Value.Name).ToArray();
            isLoaded = false;
            isLoadingFailed = false;
            Dictionary<string, string> loadedFiles = null;
            // With no matches, Load is skipped and the callback reports success with an empty
            // array.
            if (filesToLoad.Length > 0) {
                StringList list = new StringList();
                for (int i = 0; i < filesToLoad.Length; i++) {
                    list.Add(filesToLoad[i]);
                }
                Hatch.ServiceAssets.Load(list,
                                (StringDict m) => { isLoaded = true; loadedFiles = new Dictionary<string, string>(m); },
                                (StringList f, StringList g, ErrorCode h, string err) => { isLoadingFailed = true; },
                                (StringDict a, StringList b, double c, double d) => { });
                while (!isLoaded && !isLoadingFailed)
                    yield return null;
            } else {
                isLoaded = true;
                loadedFiles = new Dictionary<string, string>();
            }
            // Paths come from the Values of the dictionary passed to the success callback, in that
            // dictionary's order, not in filesToLoad order.
            if (isLoaded) {
                if (callback != null) {
                    callback(true, fileNamePattern, loadedFiles.Values.ToArray());
                }
            } else {
                if (callback != null) {
                    callback(false, fileNamePattern, new string[0]);
                }
            }
        } else {
            if (callback != null) {
                callback(false, fileNamePattern, new string[0]);
            }
        }
        m_isLoading = false;
        if (m_queue.Count > 0) {
            HandleNextRequest();
        }
    }

    /// <summary>
    /// Replays one queued request through the public entry point, which now sees m_isLoading false
    /// and starts it.
    /// </summary>
    private void HandleNextRequest() {
        if (m_queue.Count > 0) {
            DownloadRequest request = m_queue.Dequeue();
            if (request.isSingleFile) {
                LoadFile(request.fileName, request.callback);
            } else {
                LoadFiles(request.fileName, request.callback);
            }
        }
    }

    /// <summary>
    /// Skipped once a previous check has succeeded.
    /// </summary>
    private void CheckIsCOPPASegment() {
        if (!IsCOPPASegmentCheckComplete) {
            LoadFile("COPPA", delegate (bool res, string fileName, string[] filePaths) {
                if (res) {
                    string retVal = File.ReadAllText(filePaths[0]);
                    // Only the text "true", ignoring case and surrounding whitespace, marks the
                    // segment; any other content sets it false.
                    IsCOPPASegment = retVal.Trim().ToLower() == "true";
                    IsCOPPASegmentCheckComplete = true;
                }
            });
        }
    }

    /// <summary>
    /// On resume, reruns the check unless a COPPA request is already waiting in the queue.
    /// </summary>
    void OnApplicationPause(bool isPause) {
        if (!isPause) {
            var req = m_queue.FirstOrDefault(x => x.fileName == "COPPA");
            if (req == null) {
                CheckIsCOPPASegment();
            }
        }
    }
}
