// Stands in for NGUI's widgets and panel: UIWidget, UILabel, UISprite, UITexture, UIPanel (values only, nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
	float mFill = 1f;
	// Kept between 0 and 1, as NGUI does.
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	// Highest depth handed out by NGUITools.BringForward.
	public static int topDepth;
}
