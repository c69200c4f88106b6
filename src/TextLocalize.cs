/*
 * Replaces a Unity UI Text label's content with the localized string for its key each time the
 * component is enabled or started. When Enclose is set, it also wraps the result on both sides
 * with EncloseText.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextLocalize : MonoBehaviour
{
	public string key;
	public bool Enclose;
	public string EncloseText;
   	
	private Text label;
    private Text _Label
    {
        get
        {
            if (label == null)
            {
                label = GetComponent<Text>();
            }
            return label;
        }
    }

	public string value
	{
		get
		{
			return _Label.text;
		}
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
                _Label.text = value;
			}
		}
	}

	void Awake()
	{
		label = GetComponent<Text>();
	}

	void OnEnable() 
	{ 
		OnLocalize(); 
	}
	
    void Start() 
	{ 
		OnLocalize(); 
	}	

	public void OnLocalize()
	{
		// An empty key takes the label's current text, so the text typed into the label doubles as
		// the key.
		if (string.IsNullOrEmpty(key))
		key = _Label.text;

		if (!string.IsNullOrEmpty(key))
		value = TextLocalization.Localize(key);

		if(Enclose)
			value = EncloseText + value + EncloseText;
	}
}
