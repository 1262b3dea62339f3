// Plain stand-in for Photon networking (PhotonNetwork, PhotonView, PhotonPlayer): there is no server to join,
// so the host sets inRoom itself, and network objects are made and destroyed on this machine only.
using UnityEngine;

public static class PhotonNetwork
{
    public static bool inRoom;
    public static PhotonPlayer player = new PhotonPlayer { ID = 1 };

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefabName, typeof(GameObject)));
        go.transform.position = position;
        go.transform.rotation = rotation;
        return go;
    }

    // Other clients would be told to remove it too; the stand-in says so.
    public static void Destroy(GameObject go)
    {
        Debug.Log("PhotonNetwork.Destroy: " + go.name);
        Object.Destroy(go);
    }
}

public class PhotonView : MonoBehaviour { }

public class PhotonPlayer
{
    public int ID;
}
