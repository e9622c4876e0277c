/*
 * Checks the Factory's lookups, instancing and pooling, plus three small scene behaviours: a
 * button whose content sinks while pressed, the support mail link, and the enemy radar hide zone.
 * Missing entries differ by kind: sprite, interactor and emoji lookups give null, while an unknown
 * object name throws. Pooled objects are given back with a delay and handed out again to the next
 * request. Time moves only through Engine.Seconds and Engine.Frame, so every delayed return,
 * deactivation or per-frame check is tied to those calls.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using EntryPoint;
using LevelObjects;
using MMO.Client.Unity.World.Rules;
using UI;
using UI.Buttons;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using Xunit;

public class LevelObjectsTests
{
    [Fact]
    public void FactoryFindsItsEntries()
    {
        Engine.Reset();
        Factory f = Factory.Instance;
        Assert.Equal("weapon_sprite_14", f.GetWeaponSprite(14).name);
        // Id 53 has no weapon sprite; the lookup gives null rather than throwing, as do custom
        // item 9 and parachute 3 below.
        Assert.Null(f.GetWeaponSprite(53));
        Assert.Equal("custom_item_5", f.GetCustomItemSprite(5).name);
        Assert.Null(f.GetCustomItemSprite(9));
        Assert.Equal("parachute_2", f.GetParashuteSprite(2).name);
        Assert.Null(f.GetParashuteSprite(3));
        Assert.Equal("bundle_1", f.GetBundleSprite(1).name);
        Assert.Equal("vehicle_4", f.GetVehicleSprite(4).name);
        Assert.Equal("icon_weapon_34", f.m_weapons[34].m_icon.name);

        // A tank keeps the one body material of its id; the prefab keeps all of them.
        Transform pivot = new GameObject("Pivot").transform;
        TankView tank = f.InstanceTankView(2, pivot);
        Assert.Same(pivot, tank.transform.parent);
        Assert.Equal(new[] { "tank_body_2" }, tank.m_bodyRenderer.materials.Select(m => m.name));
        // Tank id 7 is expected to keep all five of the prefab's body materials.
        Assert.Equal(5, f.InstanceTankView(7, pivot).m_bodyRenderer.materials.Length);

        var inter = f.InstanceInteractor(1, 7, pivot);
        Assert.Equal((1, 7, pivot), (inter.InteractorId, inter.InstanceId, inter.transform.parent));
        // Interactor id 2 has no entry, so no object is made and null comes back.
        Assert.Null(f.InstanceInteractor(2, 8, pivot));

        // A bullet given back is reused by the next shot.
        Transform bullet = f.InstanceBullet(0, Vector3.one);
        // Returned with a 0.1 s delay; after 0.2 s the bullet is inactive and the next request for
        // kind 0 gets the same transform back, active again.
        bullet.GetComponent<ObjectInPool>().SetNoUse(0.1f);
        Engine.Seconds(0.2f);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Same(bullet, f.InstanceBullet(0, Vector3.zero));
        Assert.True(bullet.gameObject.activeSelf);

        // An effect stays at least its own auto-delete time (0.5 s), with its particles restarted.
        ObjectInPool fx = f.SpawnEffect(f.m_hitEffectBody, Vector3.zero, Quaternion.identity, 0.1f);
        Assert.True(fx.GetComponent<ParticleSystem>().isPlaying);
        Engine.Seconds(0.3f);
        Assert.True(fx.gameObject.activeSelf);
        Engine.Seconds(0.3f);
        Assert.False(fx.gameObject.activeSelf);
        // The particles are stopped by hand so the next assert shows that reuse from the pool
        // restarts them.
        fx.GetComponent<ParticleSystem>().Stop();
        Assert.Same(fx, f.SpawnEffect(f.m_hitEffectBody, pivot));
        Assert.True(fx.GetComponent<ParticleSystem>().isPlaying);
        Assert.Same(pivot, f.SpawnEffect("Explosion", pivot).transform.parent);

        // Objects by name live under the match's rules.
        Game.Instance.Rules = new GameObject("Rules").AddComponent<GameRules>();
        Assert.Same(Game.Instance.Rules.transform, f.InstanceObject("Crater", Vector3.one).parent);
        // An unknown object name throws KeyNotFoundException, unlike the sprite lookups, which
        // give null.
        Assert.Throws<KeyNotFoundException>(() => f.InstanceObject("Nothing", Vector3.one));
        Assert.Equal("gg", f.FindEmoji("gg").Value.m_tag);
        // FindEmoji gives a nullable value, read through .Value when found and null when the tag
        // is missing.
        Assert.Null(f.FindEmoji("nope"));

        // A pooled bullet is destroyed behind the pool's back; the dump is then expected to log a
        // Count:1 line and a warning for the null entry.
        Object.DestroyImmediate(f.InstanceBullet(1, Vector3.zero).gameObject);
        f.DumpPoolInfo();
        Assert.Contains("Count:1", Debug.Records);
        Assert.Contains("NULLABLE OBJECT FOUND!", Debug.Records);
        f.Cleanup();
        Engine.Frame();
        // After Cleanup and one frame the pooled bullet and effect are destroyed, so they compare
        // equal to null as destroyed Unity objects do.
        Assert.True(bullet == null && fx == null);
    }

    [Fact]
    public void ButtonContentMovesWhilePressed()
    {
        Engine.Reset();
        var btn = SceneHelper.Create<ButtonContentAnimator>("Button");
        btn.transition = Selectable.Transition.SpriteSwap;
        Transform label = SceneHelper.Create<Text>("Label", btn.transform).transform;
        var e = new PointerEventData(null);
        ExecuteEvents.Execute(btn.gameObject, e, ExecuteEvents.pointerDownHandler);
        Assert.Equal(-9f, label.localPosition.y);
        ExecuteEvents.Execute(btn.gameObject, e, ExecuteEvents.pointerExitHandler);
        Assert.Equal(0f, label.localPosition.y);
        ExecuteEvents.Execute(btn.gameObject, e, ExecuteEvents.pointerEnterHandler);
        Assert.Equal(-9f, label.localPosition.y);
        ExecuteEvents.Execute(btn.gameObject, e, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(btn.gameObject, e, ExecuteEvents.pointerExitHandler);
        Assert.Equal(0f, label.localPosition.y);
        Assert.Same(Factory.Instance.m_audioButton, btn.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void SupportMail()
    {
        Engine.Reset();
        SceneHelper.Create<AppEntry>("App");
        Debug.Log("level loaded");
        var support = SceneHelper.Create<Support>("Support");
        support.m_strSubject = "Game bug";
        support.m_strBody = "Hello";
        Engine.Frame();
        support.GetComponent<Button>().onClick.Invoke();
        string url = Application.OpenedUrls.Single();
        Assert.StartsWith("mailto:support@mail.example?subject=Game%20bug&body=Hello%0a", url);
        Assert.Contains("level%20loaded%0a%20FROM%3aPC%20", url);
        Assert.DoesNotContain("+", url);
    }

    [Fact]
    public void RadarHideZone()
    {
        Engine.Reset();
        var zone = SceneHelper.Create<EnamyRadarHideZone>("Zone");
        zone.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        var unit = SceneHelper.Create<ItemView>("Unit");
        unit.gameObject.AddComponent<BoxCollider>();
        unit.transform.position = new Vector3(9, 0, 0);
        new GameObject("Rock").AddComponent<BoxCollider>();
        Engine.Frames(2);
        Assert.True(unit.m_radarMark.activeSelf);
        unit.transform.position = Vector3.zero;
        Engine.Frame();
        Assert.False(unit.m_radarMark.activeSelf);
        unit.transform.position = new Vector3(9, 0, 0);
        Engine.Frame();
        Assert.True(unit.m_radarMark.activeSelf);
        Assert.DoesNotContain(Debug.Records, l => l.Contains("Exception"));
    }
}
