using UnityEngine;
using UnityEngine.SceneManagement; //reqd to import scenes on button action


public class ButtonAction : MonoBehaviour
{
   public event System.EventHandler OnReloadScene;

   public void loadNextScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

   public void reloadCurrentScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        // LoadScene only finishes the switch on a later frame, so listeners of this event still
        // run in the scene that is about to be unloaded.
        OnReloadScene?.Invoke(this, System.EventArgs.Empty);
    }
   //method to exit game basic button
   public void exitGame()
    {
        // Application.Quit does nothing in the editor, which is why the log line follows it as the
        // visible sign.
        Application.Quit();
        Debug.Log("Game Quit");
    }
}
