/*
 * Binds a toggle button to one mech weapon. Init sets its label and ammo bar, and Update keeps the
 * bar, its colours and its visibility current, firing the weapon on every frame the toggle is on.
 */
using UnityEngine;

using UnityEngine.UI;

public class WeaponFireButton : MonoBehaviour {
	public string mountName;
	public Text textName;
	public Slider rounds;
    public Image fillImg;
    Color startFillColor;
	
	MechWeapon weapon;
    Toggle toggle;

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        // The fill colour is cached before any Update recolours it, so the yellow used for an
        // empty magazine can be undone.
        startFillColor = fillImg.color;
    }

	public void Init(MechWeapon weapon){
		this.weapon=weapon;
		textName.text=weapon.displayName;
		rounds.value=weapon.GetRemainingBulletsInPercent();
	}

    public void ResetState()
    {
        toggle.isOn = false;
    }

	// Update is called once per frame
	void Update () {
		// A missing or dead weapon disables the toggle and hides the first child, and nothing is
		// fired.
		if (weapon==null || !weapon.IsAlive()){
            toggle.enabled = false;
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
			return;
		}
        toggle.enabled = true;
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
		if (weapon.GetRemainingBullets()>0){
			rounds.value=weapon.GetRemainingBulletsInPercent();
            fillImg.color = startFillColor;
            rounds.direction = Slider.Direction.LeftToRight;
        }else{
			// With an empty magazine, the bar shows reload progress in yellow while keeping the
			// original alpha.
			rounds.value=weapon.GetReloadTimeInPercent();
            Color col = Color.yellow;
            col.a = startFillColor.a;
            fillImg.color = col;
            rounds.direction = Slider.Direction.LeftToRight;
        }
		rounds.image.color = Color.blue;
		if (toggle.isOn){
			weapon.Fire();
        }
		// isFiring mirrors the toggle state on every frame that reaches here.
		weapon.isFiring=toggle.isOn;
	}
	
	public bool IsAlive(){
		return weapon!=null && weapon.IsAlive();
	}

    public bool IsWeaponActive() { return toggle.isOn && IsAlive(); }
}
