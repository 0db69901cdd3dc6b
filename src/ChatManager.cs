/*
 * Shows a sequence of timed dialogue lines. Play scales the object up from zero and sets the text
 * and sound for the current index. Update adds up elapsed time and calls OnNext once the current
 * line's totalTime has passed. OnNext then advances and replays, stops at maxIndex, or tells the
 * stage to finish.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class ChatManager : MonoBehaviour
{
	public List<ChatInfo> chatList;

	public Text txt;
	public int totalChildCount;

	public GameObject stage;

	protected int _index = 0;

	private bool m_isPlaying = false;
	private float m_passedTime = 0;

	// 강제로 넘어갈 수 있는 최고 인덱스
	protected int maxIndex = -1;

	public class ChatInfo
	{
		public string audioPath;
		public string text;
		public float totalTime;

		public ChatInfo(string audioPath, string text, float totalTime)
		{
			this.audioPath = audioPath;
			this.text = text;
			this.totalTime = totalTime;
		}
	}

	public void SetMaxIndex(int index)
	{
		maxIndex = index;
	}

	public void Play()
	{
		m_isPlaying = true;

		transform.localScale = Vector3.zero;
		gameObject.SetActive(true);
		txt.text = chatList[_index].text;
		AudioManager.Instance.PlaySoundEffect(chatList[_index].audioPath);

		transform.DOScale(Vector3.one, 0.5f);
	}

	public virtual void OnNext()
	{
		// The last index is totalChildCount - 1, so with 3 lines, reaching index 2 sends OnFinish
		// to the stage instead of advancing.
		if(totalChildCount-1 <= _index)
		{
			stage.SendMessage("OnFinish");
			return;
		}

		// 강제 인덱스보다 크기만 하면 지문 강제로 끝냄
		if(maxIndex != -1 && maxIndex <= _index)
		{
			Stop();
			return;
		}

		if (chatList[_index] == null)
		{
			return;
		}
		++_index;
		Play();
	}

	public void Stop()
	{
		m_isPlaying = false;

		transform.localScale = Vector3.zero;

		gameObject.SetActive(false);
	}

	protected void Start()
	{
		
	}

	protected void Update()
	{
		if(!m_isPlaying)
			return;
		
		m_passedTime += Time.deltaTime;

		
		if(chatList[_index].totalTime <= m_passedTime)
		{
			// The timer is reset before OnNext so the next line counts its totalTime from zero.
			m_passedTime = 0;

			OnNext();

			if(chatList[_index]==null)
			{
				Stop();
			}

		}

	}

}
