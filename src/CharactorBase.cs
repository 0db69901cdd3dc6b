using UnityEngine;

public class CharactorBase : MonoBehaviour
{
    public string getSteamingAssetsPath()
    {
        // On Android, dataPath is the APK, so assets are addressed inside it.
        return "jar:file://" + Application.dataPath + "!/assets/";
    }

    public bool IsFileExists(string path)
    {
        using (WWW www = new WWW(path))
        {
            // Spins on the calling thread until the request finishes, so the frame stalls for the
            // whole load.
            while (!www.isDone)
            {
            }
            return www.error == null;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
