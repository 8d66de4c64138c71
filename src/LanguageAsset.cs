/*
 * Sets this object's label to one line of the loaded language list, picked by IDTraduction, with
 * optional fixed text before and after it. The text is rebuilt each time the object is enabled,
 * and Awake caches the manager and label so OnEnable can use them.
 */
using UnityEngine;

public class LanguageAsset : MonoBehaviour {
    private GameManager gameManager;
	private UILabel Label;
	public int IDTraduction = 0;
    public string TextBefore;
    public string TextAfter;

    void Awake()
    {
		gameManager = GameManager.Instance;
        Label = GetComponent<UILabel>();
    }

	void OnEnable () {
		Label.text = gameManager.ListTraduction[IDTraduction];
        if (!TextBefore.Equals(string.Empty))
        {
            Label.text = TextBefore + Label.text;
        }

        if (!TextAfter.Equals(string.Empty))
        {
            Label.text = Label.text + TextAfter;
        }
	}

}
