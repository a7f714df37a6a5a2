/*
 * Fills the credits window from the "db_staff" rows. A row whose text is "-" becomes a blank line,
 * and every other row is wrapped in NGUI color markup and ends with a newline. The label's height
 * then sets the size of the box collider.
 */
using UnityEngine;

public class Menu_Staff : MonoBehaviour {

	public GameObject Object_Text;

	void Start () {

		System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>> tmp_DB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData ("db_staff", "get", "1");

		string tmp_string = null;

		// Rows are read by index from 0 to Count - 1, so the lookup result must be keyed by
		// contiguous integers from 0. Appending to the null start value works as string
		// concatenation.
		for (int i = 0; i < tmp_DB.Count; i++) {

			if (tmp_DB [i] ["text"] == "-") {

				tmp_string += System.Environment.NewLine;

			} else {

				tmp_string += string.Format("[{0}]{1}[-]{2}", tmp_DB [i] ["color"], tmp_DB [i] ["text"], System.Environment.NewLine);

			}

		}

		UILabel tmp_UILabel = Object_Text.GetComponent<UILabel> ();
		tmp_UILabel.text = tmp_string;

		int tmp_height_int = tmp_UILabel.height;

		BoxCollider2D tmp_BoxCollider2D = Object_Text.GetComponent<BoxCollider2D> ();
		tmp_BoxCollider2D.size = new Vector2 (600, tmp_height_int);
		// Half the height, found by integer division, moves the collider down. A label 901 high
		// gives 450 and an offset of -450, so the box hangs below the text object's origin.
		tmp_BoxCollider2D.offset = new Vector2 (0, (tmp_height_int / 2) * -1);

		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");

	}


	void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		GetComponent<PlayMakerFSM> ().Fsm.Event ("close_win");
	}
}
