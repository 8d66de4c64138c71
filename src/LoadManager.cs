using UnityEngine;
using System.Collections;

public class LoadManager : MonoBehaviour
{
    GameManager gameManager;
    string nextScene;

    IEnumerator Start()
    {
        gameManager = GameManager.Instance;
        nextScene = gameManager.SceneToLoad;
        
		// Cleared so a later trip through LoadScene does not reuse the old target.
		gameManager.SceneToLoad = string.Empty;
		

        // Unloading Resources (So we can load big images in a second battle for example!)
        Resources.UnloadUnusedAssets();

        //Colectando basura
        System.GC.Collect();

        MoPubAndroid.destroyBanner();

        AsyncOperation async = Application.LoadLevelAsync(nextScene);
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
