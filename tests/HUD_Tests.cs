/*
 * Checks the health bar drawn for the boss: its width against health, its place on screen, and
 * when it is hidden, which Bar_Width shows as -1 in each case here.
 */
using UnityEngine;
using Xunit;

public class HUD_Tests : Scene_Test
{
	/// <summary>
	/// Full health draws 40 wide; a capped hit of 27 leaves 73 of 100, and 40 × 0.73 = 29.2.
	/// </summary>
	[Fact]
	public void Bar_under_the_boss_is_as_wide_as_its_share_of_health()
	{
		Load("Troll");
		Engine.Frame();
		Assert.Equal(40, scene.Bar_Width());
		scene.boss.SendMessage("Damage", 27);
		Engine.Frame();
		Assert.Equal(29.2f, scene.Bar_Width(), 3);
		Vector3 point = Camera.main.WorldToScreenPoint(scene.boss.transform.position);
		// The rect sits 21 left of the boss's screen point and 20 below it; GUI y grows downward,
		// so screen y is flipped through Screen.height.
		Assert.Equal(point.x - 21, GUI.Drawn[0].rect.x, 3);
		Assert.Equal(Screen.height - point.y + 20, GUI.Drawn[0].rect.y, 3);
	}

	/// <summary>
	/// At z = 30 the player is out of range until AlwayShow is set. A camera turned 180 degrees
	/// puts the boss behind it and hides the bar again.
	/// </summary>
	[Fact]
	public void Bar_shows_only_near_the_player_or_always_and_only_in_front_of_the_camera()
	{
		Load("Ogre");
		scene.player.transform.position = new Vector3(0, 0, 30);
		Engine.Frame();
		Assert.Equal(-1, scene.Bar_Width());
		scene.hud.AlwayShow = true;
		Engine.Frame();
		Assert.Equal(40, scene.Bar_Width());
		Camera.main.transform.rotation = Quaternion.Euler(0, 180, 0);
		Engine.Frame();
		Assert.Equal(-1, scene.Bar_Width());
	}

	[Fact]
	public void Any_popup_window_hides_the_bar_and_so_does_the_on_off_flag()
	{
		Load("Ogre");
		foreach (string popup in new[] { "Popup_Player_List", "Popup_Inventory", "Popup_Ranking", "Popup_Friend", "Popup_Player_Info", "Popup_Map" })
		{
			GameObject window = new GameObject(popup) { tag = popup };
			Engine.Frame();
			Assert.Equal(-1, scene.Bar_Width());
			Object.Destroy(window);
			// Destroy takes effect at the end of the frame, so 0.04 s passes before the bar is
			// back.
			Engine.Run(0.04f);
			Assert.Equal(40, scene.Bar_Width());
		}
		scene.hud.CharacterHUD_SetOnOff(false);
		Engine.Frame();
		Assert.Equal(-1, scene.Bar_Width());
	}

	/// <summary>
	/// Range is measured from the object tagged Player: once the player is retagged, a
	/// Player-tagged object 40 away hides the bar. At 0 health the bar draws once at width 0 and
	/// the CharacterHUD removes itself.
	/// </summary>
	[Fact]
	public void Bar_follows_the_player_tag_and_the_hud_removes_itself_at_zero_health()
	{
		Load("Ogre");
		Engine.Frame();
		scene.player.tag = "Ragdoll";
		new GameObject("Far_Player") { tag = "Player" }.transform.position = new Vector3(0, 0, 40);
		Engine.Frame();
		Assert.Equal(-1, scene.Bar_Width());
		scene.hud.AlwayShow = true;
		ai.health = 0;
		Engine.Frame();
		Assert.Equal(0, scene.Bar_Width());
		Assert.Null(scene.boss.GetComponent<CharacterHUD>());
		Engine.Frame();
		Assert.Equal(-1, scene.Bar_Width());
	}
}
