/*
 * Holds a user's id, name and picture; id and name are fixed at construction, while the image can
 * be replaced later.
 */
using UnityEngine;

public class UserInfo {

	private string    mId;
	private string    mName;
	private Texture2D mImg;

	public UserInfo(string id, string name, Texture2D img){
		mId = id;
		mName = name;
		mImg = img;
	}

	public string id{
		get{return mId;}
	}

	public string name{
		get{return mName;}
	}

	public Texture2D image{
		get{return mImg;}
		set{mImg = value;}
	}

}
