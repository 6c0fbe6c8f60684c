using UnityEngine;

//On end menu, handles back button to reload the garage
public class LoadGarage : MonoBehaviour {

    /// <summary>
    /// The signature matches the UI library's mouse-down event. It reloads the whole Garage scene
    /// instead of toggling panels.
    /// </summary>
    public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent)
    {
        Application.LoadLevel("Garage");
    }

}
