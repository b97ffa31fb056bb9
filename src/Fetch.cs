/*
 * Requests a secret with an HTTP GET that carries a bearer token, and hands the secret back to
 * async callers. GetFlag runs the FetchSecret coroutine through AsTask and then reads the response
 * body that the coroutine left in encValue. An empty string signals failure.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Threading.Tasks;
using MoreMountains.InventoryEngine;
using UnityEngine;
using UnityEngine.Networking;

public class Fetch : MonoBehaviour
{
    const string serverUrl = "https://localhost:5000/getSecret"; // Server running on port 5000

    /// <summary>
    /// Shared between FetchSecret and GetFlag, and cleared at the start of each request so a failed
    /// call cannot return an earlier result.
    /// </summary>
    private string encValue = "";
    private Inventory inventory;

    private void ReplaceFlagInInventory()
    {
    }
    public async Task<string> GetFlag(string levelSecret)
    {
        await FetchSecret(levelSecret).AsTask(this);
        if (encValue == "")
        {
            Debug.LogError("Error getting secret from server");
            return "";
        }
        return encValue;
    }
    IEnumerator FetchSecret(string levelSecret)
    {
        encValue = "";
        UnityWebRequest request = UnityWebRequest.Get(serverUrl);

        request.SetRequestHeader("Authorization", "Bearer " + levelSecret); // Security token

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            Debug.Log("Secret fetched");
            // Stored in a field so GetFlag can read it after the awaited coroutine ends.
            encValue = request.downloadHandler.text;
        }
        else
        {
            Debug.LogError("Failed to fetch secret: " + request.error);
        }
    }
}
