/*
 * Holds dialog contents read from JSON and walks them with two nested cursors: one over the
 * contents and, for the current content, one over its speeches. ContentNext must return true
 * before SpeechNext or SpeechCur are used, because the speech cursor is only created there.
 * SequenceReset or ContentSet drops both cursors, so the next ContentNext starts again from the
 * first content.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

[System.Serializable]
public class CfgDialogContents {
	[JsonProperty(Required=Required.Always)]
	[SerializeField] private DialogContent[] mContents;

	[JsonIgnore]
	private IEnumerator<DialogContent> mCurContent;
	private IEnumerator<string> mCurSpeech;

	[JsonIgnore]
	public static CfgDialogContents mockupContent {
		get {
			List<DialogContent> contents = new List<DialogContent>();
			CfgDialogContents ret = new CfgDialogContents();
			ret.ContentSet(contents.ToArray());
			return ret;
		}
	}

	[JsonIgnore]
	public DialogContent[] contents {
		get { return mContents; }
	}

	public void ContentSet(DialogContent[] contents) {
		mContents = contents;
		SequenceReset();
	}

	public void SequenceReset() {
		mCurContent = null;
		mCurSpeech = null;
	}

	public bool SpeechNext() {
		return mCurSpeech.MoveNext();
	}

	public string SpeechCur() {
		return mCurSpeech.Current;
	}

	public bool ContentNext() {
		if(null == mCurContent) {
			// Created lazily on the first call, so IsContentUninitialized reports true until then
			// and again after a reset.
			mCurContent = mContents.AsEnumerable().GetEnumerator();
		}
		bool ret =  mCurContent.MoveNext();
		if(ret) {
			mCurSpeech = mCurContent.Current.mSpeeches.AsEnumerable().GetEnumerator();
		}
		return ret;
	}

	public bool IsContentUninitialized() {
		return null == mCurContent;
	}

	public DialogContent ContentCur() {
		return mCurContent.Current;
	}

	public string JsonSerialize() {	
		JsonSerializerSettings setting = new JsonSerializerSettings();
		setting.MissingMemberHandling = MissingMemberHandling.Error;
		return JsonConvert.SerializeObject(this, Formatting.Indented, setting);
	}

	public static CfgDialogContents JsonDeserialize(string json) {	
		JsonSerializerSettings setting = new JsonSerializerSettings();
		setting.MissingMemberHandling = MissingMemberHandling.Error;
		return JsonConvert.DeserializeObject<CfgDialogContents>(json, setting);
	}
}
