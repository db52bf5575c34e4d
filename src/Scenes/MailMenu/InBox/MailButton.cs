/*
 * Fills one inbox list row from a mail and a preloaded asset dictionary: texts, read-state
 * background, lock and attachment icons, subject colour and the sender's face icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Util;
using Jalriren.Core;
using System.Collections.Generic;
using Jalriren.Core.AssetBundle;

namespace Scenes.MailMenu.InBox
{
	public class MailButton : MonoBehaviour
	{
		public Image openBgImage;
		public Image unOpenBgImage;
		public Text sender;
		public Text subject;
		public Text arrivalTime;
		public RawImage icon;
		public RawImage lockIcon;
		public RawImage attachItem;
		
		public void Init(MailVO a_mailVO, Dictionary<string,UnityEngine.Object> a_assets)
		{
			subject.text = a_mailVO.subject;
			sender.text = a_mailVO.sender_name;
			arrivalTime.text = Utils.DiffPastTime(a_mailVO.send_timestamp);
			
			// Only one background is disabled and neither is re-enabled, so both must start
			// enabled.
			if(a_mailVO.opened)
			{
				unOpenBgImage.enabled = false;
			}else{
				openBgImage.enabled = false;
			}
			
			if(a_mailVO.deletion_lock)
			{
				lockIcon.enabled = true;
			}else{
				lockIcon.enabled = false;
			}
			
			// The attachment icon shows only while attachments exist and are not yet received.
			if(a_mailVO.attach_num > 0)
			{
                if (a_mailVO.attach_recived)
				{
					attachItem.enabled = false;
				}else{
					attachItem.enabled = true;
				}
			}else{
				attachItem.enabled = false;
			}

			if(a_mailVO.important)
			{
				subject.color = new Color(238f,0f,0f);
			}else{
				subject.color = Color.black;
			}
			
			UnityEngine.Object faceIconAsset;
			// The texture key is face_icon_path + "c_" + sender_face_name + "_0001"; if it is
			// absent the icon keeps its current texture.
			var fileName = "c_" + a_mailVO.sender_face_name+"_0001";
			if(a_assets.TryGetValue(AssetBundlePaths.face_icon_path+fileName,out faceIconAsset ))
			{
				icon.texture = faceIconAsset as Texture2D;
			}
            
		}
	}
}
