/*
 * Asset holding the list of text files that supply localized UI strings.
 */
using UnityEngine;

public class TextLocalizationFiles : ScriptableObject {

	public TextAsset[] files;
}
