using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Intro story dialogue: five voiced lines, each with its audio path, subtitle and length in
/// seconds.
/// </summary>
public class ChatManagerForStart : ChatManager {

    public Animator anim;

public void Init ()
		{
            chatList = new List<ChatInfo>();

			ChatInfo first = new ChatInfo("VO/1 - story/1 - Hi guys, I'm a beauty blogger.", "Hi guys, I\'m a beauty blogger.", 2.043f);
            ChatInfo second = new ChatInfo("VO/1 - story/2 - I like taking pictures and always post them online", "I like taking pictures and always post them online.", 2.907f);
            ChatInfo third = new ChatInfo("VO/1 - story/3 - Slowly, I get a group of fans who like my pictures and my makeup dress style", "Slowly, I get a group of fans who like my pictures and my makeup dress style.", 4.974f);
            ChatInfo fourth = new ChatInfo("VO/1 - story/4 - They encouraged me to take part in the social star competition. And the winner can get a chance to build up their fashion brand", "They encouraged me to take part in the social star competition. And the winner can get a chance to build up their fashion brand.", 7.954f);
			ChatInfo fifth = new ChatInfo("VO/1 - story/5 - OMG, that's my dream! And with the help of you guys, I think I’m gonna win the competition", "OMG, that's my dream! And with the help of you guys, I think I’m gonna win the competition.", 6.422f);

			chatList.Add(first);
            chatList.Add(second);
            chatList.Add(third);
            chatList.Add(fourth);
            chatList.Add(fifth);

            // Must match the number of lines added above.
            this.totalChildCount = 5;
		}

    public override void OnNext()
        {
            // When _index is 3 and the max index lets the fifth line play, the OMG animation starts
            // before base.OnNext, so the animation and the fifth line's audio start together.
            if(this._index == 3 && (maxIndex == -1 || maxIndex > 3)) {
                anim.Play("girl_front_talk_OMGthatsmydream");
            }
        
			base.OnNext();
		}
		
		// Use this for initialization
		void Start () {
			base.Start();
		}
		
		// Update is called once per frame
		void Update () {
			base.Update();
		}
}
