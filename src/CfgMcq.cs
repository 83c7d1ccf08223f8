/*
 * Multiple-choice quiz data: an array of questions, each with its answer texts and the index of
 * the correct answer. It is read from JSON through JsonCfg and is also serializable by Unity.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;

[Serializable]
public class CfgMcq : JsonCfg<CfgMcq> 
{
	public const int MCQ_ANS_MAX	= 4;

	[JsonProperty(Required = Required.Always)]
	[SerializeField]
	Attr[]		mMcqs;	

	public CfgMcq()
	{

	}

	public Attr RandomQuestionGet()
	{
		// Unity's integer Range excludes the upper bound, so any index from 0 to Length - 1 can be
		// picked; at least one question is needed.
		int idx 	= UnityEngine.Random.Range(0, mMcqs.Length);	
		return mMcqs[idx];
	}
	
	public Attr QuestionGet(int idx)
	{
		Debug.Log ("MCQS:"+mMcqs.Length);
		return mMcqs[idx];
	}

	[Serializable]
	public class Attr
	{			
	[SerializeField]	
	[JsonProperty(Required = Required.Always)]		
		string		mQuestion;
		[JsonProperty(Required = Required.Always)]		
		[SerializeField]	
		int				mCorrectAnsIdx;
		
		[JsonProperty(Required = Required.Always)]		
		[SerializeField]	
		string[]		mAns		= new string[MCQ_ANS_MAX];

		public Attr(string question, string[] ans, int correctIdx)
		{
			mQuestion		= question;
			mAns			= ans;
			mCorrectAnsIdx	= correctIdx;
		}

		[JsonIgnore]
		public string question	{
			get{
				return mQuestion;
			}
		}
		[JsonIgnore]
		public string[] answers	{
			get{
				return mAns;
			}
		}
		[JsonIgnore]
		public int	correctIdx{
			get{
				return mCorrectAnsIdx;
			}
		}
	}
}
