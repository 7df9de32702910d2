/*
 * Reports network availability from Unity's reachability flag alone; no request is sent, so a
 * reachable result doesn't prove internet access.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;



public class MyOnline : MonoBehaviour
{
    public static bool CheckInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
