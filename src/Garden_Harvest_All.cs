/*
 * Collects the ripe flags of four flower slots under one pot and shows a harvest icon when any
 * slot is ripe. A seeding icon is shown instead while pot_cooltime_end is set. Garden_Flower
 * writes the flags through SetCheck, which marks changed so Update redraws the icon once.
 * HarvestAllRun takes a 1-based slot number, harvests that slot if it is ripe and sends
 * "next_wait" to the FSM, and otherwise sends "next_pass".
 */
using UnityEngine;

public class Garden_Harvest_All : MonoBehaviour
{
    public bool pot_cooltime_end = false;
    public bool[] harvest_check;
    public bool changed = false;
    private tk2dBaseSprite harvest_icon;
    private PlayMakerFSM m_FSM;
    private Garden_Harvest[] m_FlowerHarvest;
    private Garden_Flower[] m_GardenFlower;
    void Awake()
    {
        harvest_check = new bool[4];
        m_FSM = GetComponent<PlayMakerFSM>();
        harvest_icon = transform.Find("Harvest").GetComponent<tk2dBaseSprite>();
        // HarvestAllRun uses the same position in both arrays and in harvest_check, so child order
        // must match each flower's Flower_index.
        m_FlowerHarvest = transform.GetComponentsInChildren<Garden_Harvest>();
        m_GardenFlower = transform.GetComponentsInChildren<Garden_Flower>();
    }

    public void SetCheck(int index, bool flag)
    {
        harvest_check[index] = flag;
        changed = true;
    }
    private void Update()
    {
        // While the pot's cool time is over, the seeding icon is set every frame, and changed
        // flags wait until this clears.
        if (pot_cooltime_end)
        {
            harvest_icon.gameObject.SetActive(true);
            harvest_icon.SetSprite("UI_Pot_Seeding");
        }
        else if (changed)
        {
            harvest_icon.SetSprite("UI_btn_flower_ok");
            harvest_icon.gameObject.SetActive(CheckHarvest());
            changed = false;
        }
    }

    public bool CheckHarvest()
    {
        for (int i = 0; i < 4; i++)
        {
            if (harvest_check[i])
            {
                return true;
            }
        }
        return false;
    }
    private void HarvestAllRun(int sel_index)
    {
        // Converts the 1-based slot number to an index: 1 reads harvest_check[0].
        int sel = sel_index - 1;
        if (harvest_check[sel])
        {
            m_FlowerHarvest[sel].GetMandrake(m_GardenFlower[sel].Flower_id);
            m_FSM.Fsm.Event("next_wait");
        }
        else
        {
            m_FSM.Fsm.Event("next_pass");
        }
    }

}
