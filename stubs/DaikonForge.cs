// Stand-in for the Daikon Forge GUI (a renderer): plain state holders for the controls the scripts set and read.
using UnityEngine;

public class dfControl : MonoBehaviour
{
    public bool IsVisible = true;
    public bool IsEnabled = true;
    public Vector2 Size;
    public float Opacity = 1;
    public void Enable() { IsEnabled = true; }
    public void Disable() { IsEnabled = false; }
}

public class dfLabel : dfControl
{
    public string Text = "";
}

public class dfSprite : dfControl
{
    public string SpriteName = "";
    public float FillAmount = 1;
}

public class dfButton : dfControl { }

public class dfProgressBar : dfControl
{
    public float Value;
}

public class dfTweenVector2 : MonoBehaviour
{
    public Vector2 StartValue;
    public Vector2 EndValue;
    public float Length;
    public void Play() { }
}

public class dfTweenFloat : MonoBehaviour
{
    public float Length;
    public void Play() { }
}

public class dfMouseEventArgs { }
