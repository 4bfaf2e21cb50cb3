using UnityEngine;

public class AutoAlpha : MonoBehaviour
{

	public float speed = 0.001f;

	void Update()
	{
		
		Color mat = GetComponent<Renderer>().material.GetColor("_TintColor");
		// Alpha rises until it reaches 0.5 and is never lowered.
		if (mat.a < 0.5)
			mat.a += speed * Time.deltaTime;
		GetComponent<Renderer>().material.SetColor("_TintColor", mat);
		
	}

}

public class AutoMultiligual : MonoBehaviour {

	public int NbrMaxCharPerLine;
	public string Key = string.Empty;
	public bool m_UseTextMgr = true;

	// Use this for initialization
	void Start () {

		if (m_UseTextMgr)
			SetText (TextMgr.Get (Key));
	}

	public void SetText(string _Text) {
		string prout = BreakLine(_Text, NbrMaxCharPerLine);
		GetComponent<TextMesh>().text = prout;
	}

	public string BreakLine (string text, int maxCharsInLine)
	{
		int count = 0;
		System.Text.StringBuilder buffer = new System.Text.StringBuilder ();
		int i = 1;
		// Word lengths come from this split; i points at the next word's index and moves on at
		// each whitespace.
		string[] split = text.Split (new char[]{' ', '\n'});
		bool forceSplitLine=false;
		if (TextMgr.IsLanguageWithRequiresForceSplitLine ()) {
			forceSplitLine=true;
			// For these languages, lines break on characters at half the width instead of on
			// words.
			maxCharsInLine/=2;
		}
		for (int index = 0; index < text.Length; ++index)
		{
			char currentChar = text[index];
			int length = 0; 
			//Calculate the length of the next word
			//(The next word is data between the current position + 1
			//and the position of the next white space)
			if (split.Length > i)
			{
				length = split[i].Length;
			}

			if (char.IsWhiteSpace(currentChar)){
				i++;
			}

			//If the character is white space, then look ahead to determine if word wrap is required,
			//If the length of the current word, plus the position of the word would exceed the maximum
			//then word wrap and skip the white space (so that the next line doesn't start with a space)
			if(char.IsWhiteSpace(currentChar) || currentChar=='\n'){
			
			
				// Wraps at a space or newline when the next word would reach the limit; the space
				// itself is dropped. A limit of 0 or less disables wrapping.
				if((!forceSplitLine && count+length >= maxCharsInLine) && maxCharsInLine> 0)
				{
					buffer.AppendLine();
					count = 0;
					continue;
				}
			}



			if (currentChar == '\n')
			{
				buffer.AppendLine();
				count = 0;
				continue;
			}
			buffer.Append(currentChar);
			count++;
			//If this character is supposed to be split, then just split it right where it is!
			if (forceSplitLine && count>= maxCharsInLine && maxCharsInLine > 0)
			{
				buffer.AppendLine();
				count = 0;
				continue;
			}
			
		}
		return buffer.ToString();
	}
	
}

public class AutoRotate : MonoBehaviour
{
	public float speed = 1f;

	// Update is called once per frame
	void Update()
	{
		transform.Rotate(new Vector3(0f, 1f, 0f), speed * Time.deltaTime);
	}
}

public class AutoTranslate : MonoBehaviour
{
	 
	public Vector3 speed = Vector3.zero;

	void Update()
	{
		// Moves until x reaches 0, then ends the cinematic and reloads the world map.
		if (transform.position.x < 0)
		{
			transform.position += speed * Time.deltaTime;
		}
		else
		{
			Cinematic_Intro.Instance.Stop();
			Application.LoadLevel("ScWorldMap");
		}
	}

}
