// The Map scene: stands in for the battle map saved in the editor. A small map of blank tiles with a
// few destructible objects and a radar hide zone, the match's rules (with the player prefab and its
// camera rig), the HUD (a weapon slot for each slot type, the active slot, the sniper indicator, the
// radar and the big map, both team bars, the controls panels), the final dialog hidden until the
// result, and EnterToWorldListener, which enters the world on the match connection.
using System;
using Core.Weapon;
using LevelObjects;
using MMO.Client.Unity.World.Rules;
using UI;
using UI.Battle;
using UnityEngine;
using UnityEngine.UI;

public static class MapScene
{
    public static void Build()
    {
        GameObject hud = new GameObject("HUD");
        GameFinalDlg dlg = SceneHelper.Create<GameFinalDlg>("FinalDlg", hud.transform);
        dlg.gameObject.SetActive(false);
        GameRules rules = new GameObject("Rules").AddComponent<GameRules>();
        rules.m_finalDlg = dlg;
        SceneHelper.Fill(rules);
        rules.m_playerPref.name = "Player";
        rules.m_playerPref.Camera3d.transform.localPosition = new Vector3(0, 12, -10);
        rules.m_playerPref.Camera3d.transform.localRotation = Quaternion.Euler(50, 0, 0);

        GameObject map = new GameObject("Map");
        map.AddComponent<DestructibleEnvPoolObj>();
        map.AddComponent<GameZone>();
        for (int i = 0; i < 9; i++)
        {
            GameObject tile = new GameObject("Tile" + i);
            tile.AddComponent<MeshRenderer>();
            tile.transform.SetParent(map.transform, false);
            tile.transform.localPosition = new Vector3(i % 3 * 40 + 20, 0, i / 3 * 40 + 20);
        }
        foreach (Vector3 pos in new[] { new Vector3(20, 0, 15), new Vector3(35, 0, 30), new Vector3(100, 0, 100), new Vector3(110, 0, 20) })
        {
            DestructibleEnv env = new GameObject("Barrel").AddComponent<DestructibleEnv>();
            env.transform.SetParent(map.transform, false);
            env.transform.localPosition = pos;
        }
        EnamyRadarHideZone hide = new GameObject("RadarHideZone").AddComponent<EnamyRadarHideZone>();
        hide.transform.SetParent(map.transform, false);
        hide.transform.localPosition = new Vector3(60, 0, 60);
        hide.GetComponent<BoxCollider>().size = new Vector3(20, 10, 20);

        foreach (ESlotType type in Enum.GetValues(typeof(ESlotType)))
        {
            LocalPlayerWeaponSlot slot = SceneHelper.Create<LocalPlayerWeaponSlot>("Slot" + type, hud.transform);
            slot.m_type = type;
            slot.m_weaponSlotType = WeaponSlot.GetWeaponSlotType(type);
            slot.m_cooldown.type = Image.Type.Filled;
            slot.m_cooldown.fillAmount = 0;
            slot.m_dropWeapon.onClick.AddListener(slot.DropWeapon);
        }
        SceneHelper.Create<LocalPLayerActiveSlotView>("ActiveSlot", hud.transform);
        SceneHelper.Create<SniperAutoAttackIndicator>("SniperIndicator", hud.transform).m_progress.type = Image.Type.Filled;
        SceneHelper.Create<Radar>("Radar", hud.transform);
        SceneHelper.Create<Radar>("BigMap", hud.transform).m_bigMapMode = true;
        foreach (bool bFriend in new[] { true, false })
        {
            TeamScoreProgressView bar = SceneHelper.Create<TeamScoreProgressView>(bFriend ? "OurTeam" : "TheirTeam", hud.transform);
            bar.m_isFriend = bFriend;
            bar.m_progress.type = Image.Type.Filled;
        }
        for (int i = 0; i < 2; i++)
            SceneHelper.Create<ControlsPanel>("Controls" + i, hud.transform).m_iId = i;

        new GameObject("EnterToWorld").AddComponent<EnterToWorldListener>();
    }
}
