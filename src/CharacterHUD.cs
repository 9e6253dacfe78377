/*
 * Draws a health bar under a monster for the player to see, in immediate-mode GUI. The bar is
 * drawn only when a player-tagged object has been found, the HUD is switched on, no popup window
 * is open, and the monster is on the camera's side of view. The player's Transform is looked up by
 * tag, both at start and whenever it is lost. The bar width scales with the health of the first
 * monster reference that is assigned. Once that monster's health reaches zero, the HUD component
 * removes itself.
 */
using UnityEngine;

[System.Serializable]
public class CharacterHUD : MonoBehaviour
{
    public bool AlwayShow = false;
    public float DistanceShow = 10;
    public float bar_Length = 40;
    public Texture2D Bar_hp;
    public Cyclops _Cyclops;
    public Fishman _Fishman;
    public Ogre _Ogre;
    public Troll _Troll;
    public Vampire _Vampire;
    public Werewolf _Werewolf;
    public Transform target;
    public bool onOff_Flag = true;
    private bool popup_Open = false;

    public virtual void Start()
    {
        Search_Player();
    }

    public virtual void OnGUI()
    {
        // Lookup repeats on every GUI call while no object tagged Player is held.
        if (target == null)
        {
            Search_Player();
        }
        else if (target.tag != "Player")
        {
            Search_Player();
        }
        
        // An open popup window hides the bar, as does CharacterHUD_SetOnOff(false).
        Check_Popup();

        if (target == null || !onOff_Flag || popup_Open)
        {
            return;
        }

        // GUI coordinates start at the top left, so pos.y is flipped below as Screen.height -
        // pos.y.
        Vector3 pos = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        
        Vector3 dir = (Camera.main.transform.position - transform.position).normalized;
        
        // dir points from the monster toward the camera, so a monster in front gives a negative
        // dot product. One behind the camera gives a value near 1 and is skipped.
        float direction = Vector3.Dot(dir, Camera.main.transform.forward);
        if (direction < 0.6f)
        {
            Vector3 other = transform.position - target.position;

            if (AlwayShow || other.magnitude <= DistanceShow)
            {
                // The group sits 21 px left of the monster's screen point and 20 px below it.
                GUI.BeginGroup(new Rect(pos.x - 21, Screen.height - pos.y + 20, bar_Length + 2, 28));

                // Only the first assigned monster reference is drawn, following the order of this
                // chain.
                if (_Cyclops)
                {
                    // The width is health as a share of bar_Length; with 40, health_Max 100 and
                    // health 25, the bar is 10 px wide.
                    GUI.DrawTexture(new Rect(0, 0, bar_Length / _Cyclops.health_Max * _Cyclops.health, 5), Bar_hp);

                    // This removes only the HUD component, not the monster, and GUI.EndGroup still
                    // runs this frame.
                    if (_Cyclops.health <= 0) 
                        Destroy(this);
                }
                else if (_Fishman)
                {
                    GUI.DrawTexture(new Rect(0, 0, bar_Length / _Fishman.health_Max * _Fishman.health, 5), Bar_hp);

                    if (_Fishman.health <= 0)
                        Destroy(this);
                }
                else if (_Ogre)
                {
                    GUI.DrawTexture(new Rect(0, 0, bar_Length / _Ogre.health_Max * _Ogre.health, 5), Bar_hp);

                    if (_Ogre.health <= 0)
                        Destroy(this);
                }
                else if (_Troll)
                {
                    GUI.DrawTexture(new Rect(0, 0, bar_Length / _Troll.health_Max * _Troll.health, 5), Bar_hp);

                    if (_Troll.health <= 0)
                        Destroy(this);
                }
                else if (_Vampire)
                {
                    GUI.DrawTexture(new Rect(0, 0, bar_Length / _Vampire.health_Max * _Vampire.health, 5), Bar_hp);

                    if (_Vampire.health <= 0)
                        Destroy(this);
                }
                else if (_Werewolf)
                {
                    GUI.DrawTexture(new Rect(0, 0, bar_Length / _Werewolf.health_Max * _Werewolf.health, 5), Bar_hp);

                    if (_Werewolf.health <= 0)
                        Destroy(this);
                }

                GUI.EndGroup();
            }
        }
    }

    public virtual void CharacterHUD_SetOnOff(bool flag)
    {
        onOff_Flag = flag;
    }

    public virtual void Search_Player()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        
        // If no player is found, target keeps its previous value.
        if (player)
            target = player.GetComponent(typeof(Transform)) as Transform;
    }

    public virtual void Check_Popup()
    {
        bool popup_Flag = false;

        // Each check runs only while no earlier popup has been found.
        popup_Flag = popup("Popup_Player_List");

        if(!popup_Flag)
        popup_Flag = popup("Popup_Inventory");

        if(!popup_Flag)
        popup_Flag = popup("Popup_Ranking");

        if(!popup_Flag)
        popup_Flag = popup("Popup_Friend");

        if(!popup_Flag)
        popup_Flag = popup("Popup_Player_Info");

        if (!popup_Flag)
            popup_Flag = popup("Popup_Map");

        popup_Open = popup_Flag;
    }

    public virtual bool popup(string popup)
    {
        // FindWithTag returns only active objects, so a hidden popup counts as closed.
        GameObject popupUI = GameObject.FindWithTag(popup);
        return (popupUI) ? true : false;
    }

    public virtual void Main()
    {
    }
}
