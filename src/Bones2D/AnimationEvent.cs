/*
 * Receives Unity animation events and turns each one into an EventData for subscribers of
 * onDragonBoneEvent. The event's stringParameter is split on '$' into event name, string parameter
 * and sound, and the int and float parameters are copied straight across.
 */
using System;
using UnityEngine;

namespace Bones2D
{
    [System.Serializable]
    public class EventData
    {
    	//事件名称
			 public string			eventName;
	    //骨骼动画名称
			 public string			stringParam;
	    //骨骼动画索引
			 public int				intParam;
			 public float			floatParam;

		//  骨骼音效
		 	public string			sound;
    }

    /// <summary>
    /// This component provides the animation event method
    /// 
    /// void OnAnimEvent(AnimationEvent evt)
    /// 
    /// and forwards the parsed event data to onDragonBoneEvent.
    /// </summary>
    [DisallowMultipleComponent]
    public class AnimEvent : MonoBehaviour
    {
        public event Action<EventData> onDragonBoneEvent;

        public void OnAnimEvent(AnimationEvent evt)
        {
            // With no subscribers, nothing is parsed or allocated.
            if (onDragonBoneEvent != null)
            {
                EventData eventData = new EventData();
								
                if (!string.IsNullOrEmpty (evt.stringParameter) && evt.stringParameter.Length > 0) {
					// For example, "attack$run$hit" gives eventName "attack", stringParam "run"
					// and sound "hit", while "attack$$hit" leaves stringParam null. Any fields
					// past the third are ignored.
					string[] stringArry = evt.stringParameter.Split ('$');
					eventData.eventName = stringArry [0];
					if (stringArry.Length > 1 && !string.IsNullOrEmpty (stringArry [1])) {
						eventData.stringParam = stringArry [1];
					}
		     
					if (stringArry.Length > 2 && !string.IsNullOrEmpty (stringArry [2])) {
						eventData.sound = stringArry [2];
					}
		
		    }
		
                // These are copied even when stringParameter is empty, in which case eventName
                // stays null.
                eventData.intParam = evt.intParameter;
                eventData.floatParam = evt.floatParameter;
				
                onDragonBoneEvent(eventData);
            }
        }

    }
}
