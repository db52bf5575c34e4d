/*
 * Builds a selectable list of enemy objects for a test scene. Start clones a template button for
 * each child of the enemy root, and each button's listener, made by RegistEnemy, hides every child
 * and shows only the chosen one. The chosen object is kept in currentEnemy, which the Stay and
 * Attack handlers use to restart animations on its "Base" child.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.Development;
using Jalriren.Core;

/// <summary>
/// 敵テストシーン用クラス
/// </summary>
public class EnemyTest : MonoBehaviour
{
[SerializeField] private ScrollRect				scrollRect;
[SerializeField] private GameObject				enemy;
[SerializeField] private GameObject				item;

	private GameObject	currentEnemy;
[SerializeField] private Text		currentEnemyName;

	void Start()
	{
		foreach( Transform sib in enemy.transform)
		{
			// アイテムのスククローラーへの追加
			GameObject aList = Instantiate( item );
			aList.FindDeep("Text").GetComponent<Text>().text = sib.name;
			// RegistEnemy builds a separate listener for each child, capturing that child and its
			// name when the button is made.
			aList.GetComponent<Button>().onClick.AddListener( RegistEnemy(sib, sib.name));
			aList.SetActive(true);
			// Passing false keeps the clone's local layout values instead of preserving its world
			// position under the scroll content.
			aList.transform.SetParent( scrollRect.content.transform, false);
			
			// シーン初期化
			// シーン共通部
			GameObject	rim		= sib.gameObject.FindDeep("Base");
			
			// シーン特化部
			EventRegister rimRegister =  rim.GetComponent<EventRegister>();
			
			if(rimRegister != null)
				rimRegister.callback = (eventName) =>
				{
					Debug.logger.Log("eventName:"+eventName);
				};
			
			sib.gameObject.SetActive(false);	// 特殊アニメーション用ゲームオブジェクトを最初は非表示に
		}
		
		item.SetActive(false);	// リストアイテム用のサンプルを非表示に
	}

	private UnityEngine.Events.UnityAction RegistEnemy(Transform enemyTransform, string enemyName)
	{
		return () =>
		{
			// Enemyの中身非表示
			foreach( Transform sib in enemy.transform)
			{
				sib.gameObject.SetActive(false);	// 特殊アニメーション用ゲームオブジェクトを最初は非表示に
			}

			Debug.logger.Log("name:"+enemyTransform.name);
			enemyTransform.gameObject.SetActive(true);
			currentEnemy = enemyTransform.gameObject;
			currentEnemyName.text = enemyName;
		};
	}
	
	public void OnClickStayButton()
	{
		if( currentEnemy == null )
			return;
		
		currentEnemy.FindDeep("Base").GetComponent<Animator>().Play("astay_f", 0, 0f);
	}

	public void OnClickAttackButton()
	{
		if( currentEnemy == null )
			return;
		
		currentEnemy.FindDeep("Base").GetComponent<Animator>().Play("attack_f", 0, 0f);
	}

}
