/*
 * Announces newly opened areas and stories in a modal dialog. Show gathers the region and area
 * names from each entry and picks one of three titles depending on which kinds are present. It
 * reports the last story region code and then builds and opens the dialog. Build fills the dialog
 * from a prefab, hides any section whose text is empty and wires the close button. Each entry must
 * contain the "story", "region_name" and "area_name" keys, and "region_code" when it is a story.
 */
using Jalriren.Auth;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Solo
{
    public class OpenAreaDialog : WindowBase
    {
        public Button closeButton;
        public Text title;

        public Text areaSubTitle;
        public Text areaMessage;
        public Text storySubTitle;
        public Text storyMessage;

        public override WindowType windowType
        {
            get { return WindowType.Confirm; }
        }


        public static void Show(GameObject prefab, List<Dictionary<string, string>> open_areas)
        {
            if (open_areas == null) return;
            if (!open_areas.Any()) return;

            string messageArea = string.Empty;
            string messageStory = string.Empty;
            int storyRegionCode = 0;
            foreach (var area_info in open_areas)
            {
                // Only the exact string "true" counts as a story. Story names are joined with no
                // separator, while each area name ends with a newline.
                if (area_info["story"] == "true")
                {
                    messageStory += area_info["region_name"] + " " + area_info["area_name"];
                    // A later story entry overwrites this, so only the last story's region code is
                    // reported below.
                    storyRegionCode = int.Parse(area_info["region_code"]);
                }
                else
                {
                    messageArea += area_info["region_name"] + " " + area_info["area_name"] + "\n";
                }
            }
            string title = string.Empty;
            // An empty area text gives the story-only title, an empty story text gives the
            // area-only title, and when both are present the combined title is used.
            if (string.IsNullOrEmpty(messageArea))
            {
                title = "物語の開放";
            }
            else if (string.IsNullOrEmpty(messageStory))
            {
                title = "討伐地の開放";
            }
            else
            {
                title = "討伐地・物語の開放";
            }

            if (storyRegionCode > 0)
                App.Instance.metaps.OpenStoryConversionData(storyRegionCode);

            var dlg = OpenAreaDialog.Build(prefab, title, messageArea, messageStory, null);
            WindowManager.OpenWithModal(dlg, true);
        }

        /// <summary>
        /// 開放方法などの案内を行うダイアログを表示する
        /// </summary>
        public static OpenAreaDialog Build(GameObject prefab, string titleStr, string areaStr, string storyStr, UnityAction onClose)
        {
            var dlg = GameObject.Instantiate<GameObject>(prefab).GetComponent<OpenAreaDialog>();

            dlg.PlaySE();
            dlg.title.text = titleStr;
            // エリア開放した時の説明
            if (string.IsNullOrEmpty(areaStr))
            {
                dlg.FindDeep("AreaSubTitle").SetActive(false);
                dlg.FindDeep("ScrollView").SetActive(false);
            }
            else
            {
                dlg.areaMessage.text = areaStr;
            }

            // 新しい物語を開放した時の説明
            if (string.IsNullOrEmpty(storyStr))
            {
                dlg.FindDeep("StorySubTitle").SetActive(false);
                dlg.FindDeep("StoryName").SetActive(false);
            }
            else
            {
                dlg.storyMessage.text = storyStr;
            }

            dlg.closeButton.onClick.AddListener(() =>
            {
                // Removing the listeners first means a second click during the closing animation
                // cannot run onClose again.
                dlg.closeButton.onClick.RemoveAllListeners();
                if (onClose != null) onClose();
                dlg.AnimationClose();
            });

            return dlg;
        }

        public void PlaySE()
        {
            SEContainer seContainer = GetComponent<SEContainer>();
            seContainer.PlaySE();
        }

        /// <summary>
        /// Destroys the whole dialog object after the base cleanup, so each opened dialog is used
        /// only once.
        /// </summary>
        protected override void Dispose()
        {
            base.Dispose();
            Destroy(gameObject);
        }
    }
}
