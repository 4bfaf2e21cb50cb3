/*
 * Gates and opens the Facebook feed-share dialog: sharing is offered only when PrefMgr does not
 * report the school version. OpenFacebookShare URL-escapes each parameter except app_id into the
 * dialog query string before ScIntro.OpenUrl opens it.
 */
using UnityEngine;

public class Facebook
{
	private Facebook ()
	{
		return;
	}
	
	public static bool CanFeatureFacebookShare ()
	{
		// fix for the school version.
		return PrefMgr.IsSchoolVersion() == false;
	}
	
	public static void OpenFacebookShare (string app_id, string link, string picture, 
		string name, string caption, string description, string redirect_uri)
	{
		string url = "https://www.facebook.com/dialog/feed?" + 
			"app_id=" + app_id + "&" + 
			"link=" + WWW.EscapeURL(link) + 
			"&picture=" + WWW.EscapeURL(picture) + 
			"&name=" + WWW.EscapeURL(name) + 
			"&caption=" + WWW.EscapeURL(caption) + 
			"&description=" + WWW.EscapeURL(description) + 
			"&redirect_uri=" + WWW.EscapeURL(redirect_uri);
		
		ScIntro.OpenUrl(url, "Facebook Share", true);
	}
}
