/*
 * Spawns this game's visual effects: coin or star icons, rain, a watering can, a gacha wait
 * animation, a new-pot effect, and harvest dust with a mandrake sprite. The harvest effects come
 * from a ring of 16 dust and 16 mandrake objects built once in Start. Each Fx_Mandrake call
 * advances one shared counter and reuses the pair at that slot, so after 16 harvests the oldest
 * pair is reused. The other effects are instantiated fresh on each call, and several are started
 * by sending an event to their PlayMakerFSM. Start must run before Fx_Mandrake or Fx_MandrakeOff,
 * because the pool lists are filled there.
 */
using System.Collections.Generic;
using UnityEngine;

public class effectControl : MonoBehaviour {

    public GameObject Fx_IconCoin;
    public GameObject Fx_IconStar;
    public GameObject Fx_mandrake_get;
    public GameObject Fx_SprinklerRain;

    public GameObject Fx_WaterCan;
    public GameObject Fx_HarvestDust;
    public GameObject Fx_GachaWait;
    public GameObject Fx_OpenNewPotObj;

    GameObject _fx_mandrake;
    List<GameObject> _fx_mandrakes;

    EffectPool m_EffectPool = new EffectPool();

    /// <summary>
    /// Two parallel lists of MAX_EFFECT objects indexed by the single m_Counter, so slot i always
    /// pairs dust i with mandrake i.
    /// </summary>
    class EffectPool
    {
        const int MAX_EFFECT = 16;

        /// <summary>
        /// Starts at 0, but Prepare runs before each use, so the first harvest uses slot 1. Slots
        /// then cycle 1 to 15, then 0.
        /// </summary>
        int m_Counter;

        List<GameObject> m_list_effect_Dust = new List<GameObject>();
        List<GameObject> m_list_effect_Mandrake = new List<GameObject>();

        /// <summary>
        /// Creates MAX_EFFECT copies of each prefab at the origin. Dust copies start inactive, and
        /// mandrake copies keep the prefab's own active state.
        /// </summary>
        public void Load( GameObject m_arg_prefab_Dust, GameObject m_arg_prefab_Madrake )
        {
            for( int i = 0; i < MAX_EFFECT; i++ )
            {
                GameObject obj_dust = Instantiate( m_arg_prefab_Dust, new Vector3(0, 0, 0), Quaternion.identity ) as GameObject;
                GameObject obj_mandrake = Instantiate( m_arg_prefab_Madrake, new Vector3(0, 0, 0), Quaternion.identity ) as GameObject;

                obj_dust.SetActive( false );
                
                m_list_effect_Dust.Add( obj_dust );
                m_list_effect_Mandrake.Add( obj_mandrake );   
            }
        }

        /// <summary>
        /// Call before GetObject_Dust and GetObject_Mandrake so both return objects from the same
        /// slot. Reaching 16 wraps to 0.
        /// </summary>
        public void Prepare()
        {
            this.m_Counter++;
            if( this.m_Counter >= MAX_EFFECT )
            {
                this.m_Counter = 0;
            }
        }

        //泥巴
        public GameObject GetObject_Dust()
        {
            // Turning an already active dust object off lets the caller's SetActive(true) enable
            // it again, so a reused slot restarts its enable behaviour instead of staying
            // mid-effect.
            if( this.m_list_effect_Dust[this.m_Counter].activeSelf )
            {
                this.m_list_effect_Dust[this.m_Counter].SetActive( false );
            }

            return this.m_list_effect_Dust[this.m_Counter];
        }

        //吉祥物
        public GameObject GetObject_Mandrake()
        {
            return this.m_list_effect_Mandrake[this.m_Counter];
        }

        /// <summary>
        /// Returns the pool's own list reference, which Start stores in _fx_mandrakes for
        /// Fx_MandrakeOff.
        /// </summary>
        public List<GameObject> GetObject_Mandrakes()
        {
            return m_list_effect_Mandrake;
        }


    
    }







    // Use this for initialization
    void Start () {
        m_EffectPool.Load(Fx_HarvestDust, Fx_mandrake_get);

        _fx_mandrakes = m_EffectPool.GetObject_Mandrakes();
        

		
	}


    /// <summary>
    /// 金額到達 星星或金幣 UI特效
    /// </summary>
    /// <param name="gen_pos"></param>
    /// <param name="a_type">0:金幣 1:星星</param>
    public void Fx_Money(Vector3 gen_pos, int a_type)
    {
        // Any a_type other than 0 or 1 spawns nothing.
        if (a_type == 0)
        {
            Instantiate(Fx_IconCoin, gen_pos, Quaternion.identity);
        }
        else if (a_type == 1)
        {
            Instantiate(Fx_IconStar, gen_pos, Quaternion.identity);
        }
    }

    /// <summary>
    /// 採收 泥巴FX 
    /// </summary>
    public void Fx_Dust(Vector3 gen_pos)
    {
        // Unlike the harvest path, this creates a new, unpooled dust object on every call.
        Instantiate(Fx_HarvestDust, gen_pos, Quaternion.identity);
    }

    /// <summary>
    /// 採收 Mandrake
    /// </summary>
    /// <param name="mand_group">Mandrake套裝名稱</param>
    /// <param name="sprite_name">要顯示的圖片名稱 假如不存在 就不OPEN 在等情況看 gacha</param>
    public void Fx_Mandrake(Transform pos_vector, string mand_group, string sprite_name)
    {
        // Advance the slot first so the dust and mandrake fetched below share the new index.
        m_EffectPool.Prepare();

        // Moves the effect 200 units toward the camera along z, e.g. a pot at (10,5,0) gives
        // (10,5,-200).
        Vector3 real_pos = pos_vector.position + new Vector3(0,0,-200);


        GameObject obj_dust = m_EffectPool.GetObject_Dust();
        GameObject obj_mandrake = m_EffectPool.GetObject_Mandrake();

        obj_dust.transform.position = real_pos;
        obj_dust.SetActive(true);


        if (obj_mandrake != null)
        {
            obj_mandrake.SetActive(true);
            // x and y scale are reset to 0 with z kept at 1, so a reused mandrake starts collapsed
            // whatever size it was left at.
            obj_mandrake.transform.localScale = new Vector3(0, 0, 1);
            obj_mandrake.transform.position = real_pos;

            // An unknown group leaves the mandrake active at zero scale with no sprite set and no
            // harvest event sent.
            if (Memory.Instance.Asset_mand_fx_col.ContainsKey(mand_group))
            {
                obj_mandrake.GetComponent<tk2dSprite>().SetSprite(Memory.Instance.Asset_mand_fx_col[mand_group], sprite_name);
                obj_mandrake.GetComponent<PlayMakerFSM>().Fsm.Event("harvest");
            }

        }
        else
        {
            //如果今天出現這行訊息  則管理由為何
            Debug.Log("Nani suru?");
        }

    }

    /// <summary>
    /// 採收 Mandrake OFF
    /// </summary>
    public void Fx_MandrakeOff()
    {

        // Hides every pooled mandrake, including slots never shown.
        for (int i = 0; i < _fx_mandrakes.Count; i++)
        {

            
            _fx_mandrakes[i].SetActive(false);
        }
    }

    /// <summary>
    /// 下雨 動畫外掛
    /// </summary>
    public void Fx_Rain()
    {
        // Uses a fixed world position, independent of any pot.
        Instantiate(Fx_SprinklerRain, new Vector3(0, 500, -80), Quaternion.identity);
    }


    /// <summary>
    /// 澆花 水桶飛過來的效果
    /// </summary>
    /// <param name="pos_vector">花盆的pos</param>
    /// <param name="pos_up">取得最高的pos xy</param>
    public void Fx_WaterCanUse(Transform pos_vector, float pos_up)
    {

        // Example: a pot at (0,100,-10) with pos_up 30 places the can at (0,120,-40).
        Vector3 pot_pos = pos_vector.position;
        pot_pos.y = pot_pos.y + 20;
        pot_pos.z = pot_pos.z - pos_up;
        GameObject obj_watercan = Instantiate(Fx_WaterCan, pot_pos, Quaternion.identity) as GameObject;
        obj_watercan.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    /// <summary>
    /// Gacha 等候動畫
    /// </summary>
    /// <param name="type">mandrake或item</param>
    /// <param name="a_target">發送的類別OBJ</param>
    /// <param name="a_arg">函數的攜帶值</param>
    /// <param name="a_msg">函數呼叫</param>
    public void Fx_GachaWaitShow(string type, GameObject a_target, List<string> a_arg, string a_msg)
    {
        GameObject fx_obj = Instantiate(Fx_GachaWait, new Vector3(0, 0, -80), Quaternion.identity) as GameObject;

        // The caller's target, arguments and message are passed on to fx_gacha_wait on the new
        // object.
        fx_obj.GetComponent<fx_gacha_wait>().ShowFxGacha(type, a_target, a_arg, a_msg);

    }

    public void Fx_OpenNewPot()
    {
        GameObject fx_sm = Instantiate(Fx_OpenNewPotObj, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        fx_sm.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
    
    


}
