/*
 * Exercises small helper scripts: the inventory examples, objects kept across level loads, the
 * frame counter, render queue and sorting layer setters, screen-sized GUI textures, a fading
 * curtain, a timed score popup, touch logging and a cached asset download. Each test calls
 * Game.Reset, builds only the objects its scripts look up, and advances the engine with
 * Engine.Step or Game.Frames. It then checks component values, which objects remain, or the text
 * collected in Game.Log.
 */
using System.Net;
using UnityEngine;
using Xunit;

/// <summary>The NGUI inventory examples, persistence, display helpers and the asset download.</summary>
public class HelperTests : GameTest
{
    [Fact]
    public void Inventory_examples_equip_at_start_and_at_random_show_and_swap_items_and_attach_prefabs()
    {
        // The database holds a weapon with id 0 and a shield with id 1, each with a prefab that is
        // cloned under the attachment point of its slot.
        Game.Reset();
        InvDatabase db = Game.Make<InvDatabase>("Database");
        db.items.Add(new InvBaseItem { id = 0, name = "Sword", slot = InvBaseItem.Slot.Weapon, attachment = Game.Prefab("Sword") });
        db.items.Add(new InvBaseItem { id = 1, name = "Shield", slot = InvBaseItem.Slot.Shield, attachment = Game.Prefab("Shield") });
        GameObject character = Game.Make("Character");
        Transform hand = Game.Make(character, "Hand", typeof(InvAttachmentPoint)).transform;
        hand.GetComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Weapon;
        // The first step runs EquipItems at start: item 0 goes into the weapon slot, its prefab is
        // cloned under Hand, and the EquipItems component is gone afterwards, as the asserts below
        // require.
        character.AddComponent<EquipItems>().itemIDs = new[] { 0 };
        Engine.Step(Game.Dt);

        InvEquipment equipment = character.GetComponent<InvEquipment>();
        Assert.Equal("Sword", equipment.GetItem(InvBaseItem.Slot.Weapon).name);
        Assert.Null(character.GetComponent<EquipItems>());
        Assert.NotNull(hand.FindChild("Sword(Clone)"));

        UIEquipmentSlot weapon = Game.Make<UIEquipmentSlot>("WeaponSlot");
        weapon.equipment = equipment;
        weapon.slot = InvBaseItem.Slot.Weapon;
        weapon.label = Game.Make<UILabel>("WeaponLabel");
        UIStorageSlot bag = Game.Make<UIStorageSlot>("BagSlot");
        bag.storage = Game.Make<UIItemStorage>("Bag");
        bag.slot = 2;
        bag.label = Game.Make<UILabel>("BagLabel");
        Engine.Step(Game.Dt);
        Assert.Equal("Sword", weapon.label.text);

        // Clicking the weapon slot and then the bag slot moves the sword from the equipment into
        // bag slot 2. The weapon label clears, the bag label shows the sword and the hand's clone
        // is removed.
        weapon.gameObject.SendMessage("OnClick");
        bag.gameObject.SendMessage("OnClick");
        Engine.Step(Game.Dt);
        Assert.Equal(string.Empty, weapon.label.text);
        Assert.Equal("Sword", bag.label.text);
        Assert.Equal(0, hand.childCount);

        // The random pick may be either item, so only the level range 1 to 50 is checked. Hand
        // gets a clone only when a weapon was chosen, because Hand serves the weapon slot alone.
        EquipRandomItem random = Game.Make<EquipRandomItem>("Random");
        random.equipment = equipment;
        random.gameObject.SendMessage("OnClick");
        InvGameItem item = equipment.GetItem(InvBaseItem.Slot.Weapon) ?? equipment.GetItem(InvBaseItem.Slot.Shield);
        Assert.InRange(item.itemLevel, 1, 50);
        Assert.Equal(item.baseItem.slot == InvBaseItem.Slot.Weapon ? 1 : 0, hand.childCount);
    }

    [Fact]
    public void Kept_objects_outlive_a_level_load_but_a_second_of_a_name_and_a_later_CommunicateCtrl_go()
    {
        // After Next loads, DontDestroy objects and the first DontDestroyOnlyOne survive and plain
        // objects go. A second Only made in the new level is destroyed. The later CommunicateCtrl
        // component is destroyed too, yet its game object can still be found by name.
        Game.Reset();
        GameObject kept = Game.Make("Kept", typeof(DontDestroy));
        GameObject only = Game.Make("Only", typeof(DontDestroyOnlyOne));
        CommunicateCtrl first = Game.Make<CommunicateCtrl>("CommunicateCtrl");
        GameObject dropped = Game.Make("Dropped");
        Engine.Step(Game.Dt);

        GameObject onlyAgain = null;
        CommunicateCtrl second = null;
        Game.Load("Next", () => {
            onlyAgain = Game.Make("Only", typeof(DontDestroyOnlyOne));
            second = Game.Make<CommunicateCtrl>("LaterCommunicateCtrl");
        });
        Engine.Step(Game.Dt);

        Assert.True(kept != null && only != null && first != null);
        Assert.True(dropped == null && onlyAgain == null && second == null);
        Assert.NotNull(GameObject.Find("LaterCommunicateCtrl"));
    }

    [Fact]
    public void Fps_is_counted_each_second_and_logged()
    {
        // At 0.25 s per frame a second holds four frames, so a full counted second logs FPS : 4.
        Game.Reset();
        Game.Make("Fps", typeof(FpsMeasure));
        Game.Frames(2.25f, 0.25f);

        Assert.Contains("FPS : 4", Game.Log);
    }

    [Fact]
    public void Render_queues_and_the_sorting_layer_are_set_at_start()
    {
        // A queue of 5 becomes 2005, counted from the geometry queue at 2000. A RenderQueue
        // without a renderer must not throw. RenderFrontThanNGUI sets 4000 on its own renderer and
        // on the child's, and SortingLayerSetter turns UI back into Default.
        Game.Reset();
        Game.Make<RenderQueue>("Queue").gameObject.AddComponent<Renderer>();
        GameObject.Find("Queue").GetComponent<RenderQueue>().queue = 5;
        Game.Make("NoRenderer", typeof(RenderQueue));
        GameObject front = Game.Make("Front", typeof(Renderer));
        Game.Make(front, "Child", typeof(Renderer));
        front.AddComponent<RenderFrontThanNGUI>();
        Game.Make<Renderer>("Layer").sortingLayerName = "UI";
        GameObject.Find("Layer").AddComponent<SortingLayerSetter>();
        Engine.Step(Game.Dt);

        Assert.Equal(2005, Game.Get<Renderer>("Queue").material.renderQueue);
        Assert.Equal(4000, Game.Get<Renderer>("Front").material.renderQueue);
        Assert.Equal(4000, Game.Get<Renderer>("Child").material.renderQueue);
        Assert.Equal("Default", Game.Get<Renderer>("Layer").sortingLayerName);
    }

    [Theory]
    [InlineData("GuiBookBase", typeof(HomeGui), 480, 142)]
    [InlineData("Other", typeof(HomeGui), 0, 0)]
    [InlineData("BtnExam", typeof(HomeButton), 182, 182)]
    [InlineData("BtnMenu", typeof(HomeButton), 128, 106)]
    [InlineData("BtnShop", typeof(HomeButton), 142, 142)]
    public void Gui_textures_are_sized_from_the_screen(string name, System.Type script, float width, float height)
    {
        // Sizes are set when the object is created. The book base gets 480 x 142, and the exam,
        // menu and shop buttons get 182 square, 128 x 106 and 142 square. A name HomeGui does not
        // handle keeps a zero inset.
        Game.Reset();
        Rect inset = Game.Make(name, typeof(GUITexture), script).GetComponent<GUITexture>().pixelInset;

        Assert.Equal(width, inset.width);
        Assert.Equal(height, inset.height);
    }

    [Fact]
    public void White_curtain_fades_a_fiftieth_a_frame_and_goes()
    {
        // An alpha of 0.8 after one second is 1 − 10 × 0.02, so Frames(1f) covers ten frames. Five
        // more seconds pass the fifty frames needed to reach zero, and the curtain removes itself.
        Game.Reset();
        UISprite curtain = Game.Make<UISprite>("WhiteCurtain");
        curtain.gameObject.AddComponent<WhiteCtrl>();
        Game.Frames(1f);
        Assert.Equal(0.8f, curtain.alpha, 3);
        Game.Frames(5f);
        Assert.Null(GameObject.Find("WhiteCurtain"));
    }

    [Fact]
    public void Score_popup_is_stretched_and_gone_after_1_8_s()
    {
        Game.Reset();
        // The popup needs a camera. By 0.3 s it is stretched to 432 x 128, it still exists at 1.7
        // s and is gone by 1.9 s.
        Game.Make("Camera", typeof(Camera));
        UILabel score = Game.Make("EnemyScore", typeof(UILabel), typeof(ExamEnemyScore)).GetComponent<UILabel>();
        Game.Frames(0.3f);
        Assert.Equal(new[] { 432, 128 }, new[] { score.width, score.height });
        Game.Frames(1.4f);
        Assert.NotNull(GameObject.Find("EnemyScore"));
        Game.Frames(0.2f);
        Assert.Null(GameObject.Find("EnemyScore"));
    }

    [Fact]
    public void Head_and_body_touches_are_logged()
    {
        Game.Reset();
        // TouchCtrl logs by object name and event: a click on TouchHead and a drag over TouchBody
        // are logged, and a click on another name adds no Click Body line.
        Game.Make("TouchHead", typeof(TouchCtrl)).SendMessage("OnClick");
        Game.Make("TouchBody", typeof(TouchCtrl)).SendMessage("OnDragOver", null);
        Game.Make("Other", typeof(TouchCtrl)).SendMessage("OnClick");

        Assert.Contains("Click Head", Game.Log);
        Assert.Contains("Drag Over Body", Game.Log);
        Assert.DoesNotContain("Click Body", Game.Log);
    }

    [Fact]
    public void Asset_download_instantiates_the_named_or_the_main_asset_and_unloads_the_bundle()
    {
        Game.Reset();
        string url;
        // Game.Serve hands out a local address in url. Both downloads run inside the using block,
        // while the server is still listening.
        using (HttpListener server = Game.Serve("white\nblack\n", out url)) {
            CachingLoadExample example = Game.Make<CachingLoadExample>("Example");
            // Its Start would fetch the address in the script.
            example.enabled = false;

            // A named asset instantiates black. An empty name falls back to the main asset, here
            // white. The log must then hold True followed by DownloadAndCache end.
            Game.Run(example.DownloadAndCache("black", url + "bundle", 1));
            Game.Run(example.DownloadAndCache(string.Empty, url + "other", 1));
        }

        Assert.NotNull(GameObject.Find("black(Clone)"));
        Assert.NotNull(GameObject.Find("white(Clone)"));
        Assert.Contains("True\nDownloadAndCache end", Game.Log.Replace("\r", ""));
    }
}
