/*
 * Watches for signs of cheating and closes the game four seconds after a detection. Start records
 * a baseline hash and schedules a process scan every ten seconds. Update checks each frame for an
 * attached debugger and for a change in the hash. Every detection plays the cheating feedback and
 * starts DelayExit, and the Update checks also disable this component so they stop repeating.
 */
using System;
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class anticheat : MonoBehaviour
{
    string originalCodeHash;
    
    /// <summary>
    /// These names are matched as substrings of lowercased process names, so any process name
    /// containing one of these words counts.
    /// </summary>
    string[] knownCheatTools  = new string[]{"cheat", "artmoney", "gameguardian", "dnspy", "dotpeek", "fiddler", "burp", "wireshark" };
    [SerializeField] MMF_Player cheatingFeedback;

    void Start()
    {

        originalCodeHash = GetHashOfCode(); // Store hash at the start
        
        // Run process scan every 10 seconds
       InvokeRepeating("IsCheatProcessRunning", 0f, 10f);
    }

    void Update()
    {
        // Checked every frame until a detection disables this component; the quit coroutine
        // still runs.
        if (Debugger.IsAttached)
        {
            Debug.LogError("Debugger detected! Exiting game.");
            cheatingFeedback.PlayFeedbacks();
            StartCoroutine(DelayExit());
            enabled = false;
        }
        
        // Verify integrity
        if (originalCodeHash != GetHashOfCode()) // Check for tampering
        {
            Debug.LogError("Code integrity check failed! Possible tampering detected.");
            cheatingFeedback.PlayFeedbacks();
            StartCoroutine(DelayExit());
            enabled = false;
        }
    }

    string GetHashOfCode()
    {
        string compiledCode = "Load in code reflectively here";
        using (SHA256 sha256 = SHA256.Create())
        {
            byte[] hashBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(compiledCode));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hashBytes)
            {
                // Lowercase hex gives 64 characters for the 32-byte digest.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    bool IsCheatProcessRunning()
    {
        // Get all running processes
        Process[] processes = Process.GetProcesses();

        // Check each known cheat tool
        foreach (string cheatName in knownCheatTools)
        {
            foreach (Process p in processes)
            {
                try
                {
                    if(p.HasExited)
                        continue;
                    if (p.ProcessName.ToLower().Contains(cheatName))
                    {
                        // HasExited is checked again before acting, in case the process ended
                        // after its name matched; exceptions from exited or inaccessible processes
                        // are swallowed below.
                        if(p.HasExited)
                            continue;
                        cheatingFeedback.PlayFeedbacks();
                        UnityEngine.Debug.LogWarning("Cheater detected! - " + p.ProcessName);
                        StartCoroutine(DelayExit());
                        // Returns on the first match, so each scan starts at most one exit
                        // coroutine.
                        return true;
                    }
                }
                catch { } // Ignore access errors
            }
        }
        return false;
    }
    IEnumerator DelayExit()
    {
        yield return new WaitForSeconds(4f);
        Application.Quit(); // Close game to prevent cheating
    }

}
