/*
 * Drives the menu and input widgets with hand-built pointer events and a scripted mouse and touch
 * list: the briefing slides, the preview camera, the drag rotator, the joystick and its panel.
 * Each test begins with Engine.Reset, sets Input, then advances one or more frames before
 * checking, so a move set on Input is only seen after the next Engine.Frame. The drag distances in
 * the comments take the screen as 1280 by 720: 640 is half a width and 720 a full height. Joystick
 * values are read back by name through the static Joystick.GetValue, not from the component.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Utils;
using Utils.Joystick;
using Xunit;

public class ControlsTests
{
    /// <summary>
    /// The id defaults to -1; DragRotator and the tap panel are given explicit ids because they
    /// tell fingers apart.
    /// </summary>
    static PointerEventData Pointer(float x, float y, int id = -1) => new PointerEventData(null) { position = new Vector2(x, y), pointerId = id };
    /// <summary>
    /// Angles come back wrapped into 0 to 360, so a turn of -100 degrees from zero reads 260.
    /// </summary>
    static float Yaw(Transform t) => t.rotation.eulerAngles.y;

    [Fact]
    public void BriefingShowsOneSlideAndWrapsBothWays()
    {
        Engine.Reset();
        var s = SceneHelper.Create<UI.BrifingScreen>("Briefing");
        Func<int[]> shown = () => Enumerable.Range(0, 5).Where(i => s.m_arSlides[i].gameObject.activeSelf).ToArray();
        s.OnPressNext();
        Assert.Equal(new[] { 1 }, shown());
        s.OnPressPrev();
        s.OnPressPrev();
        Assert.Equal(new[] { 4 }, shown());
        s.OnPressNext();
        Assert.Equal(new[] { 0 }, shown());
    }

    [Fact]
    public void PreviewCameraTurnsWhileHeldAndSpinsWhenIdle()
    {
        Engine.Reset();
        SceneHelper.Create<Camera>("Camera");
        var c = SceneHelper.Create<UI.CameraController>("Preview");
        Engine.Frame();
        Input.SetMousePosition(new Vector3(0, 720, 0));
        c.OnPointerDown();
        Input.SetMousePosition(new Vector3(640, 0, 0));     // half a width right, a full height down
        Engine.Frame();
        Assert.Equal(100f, Yaw(c.m_cameraPivont), 2);
        Assert.Equal(85f, c.m_cameraPivontH.localRotation.eulerAngles.x, 2);
        c.OnPointerUp();
        Engine.Seconds(1.9f);
        Assert.Equal(100f, Yaw(c.m_cameraPivont), 2);
        Engine.Seconds(1.1f);                               // about 1 s of idle spin at 3 degrees a second
        Assert.InRange(Yaw(c.m_cameraPivont), 96.8f, 97.2f);
    }

    [Fact]
    public void DragRotatorTurnsTargetWhileItsPointerDrags()
    {
        Engine.Reset();
        SceneHelper.Create<Camera>("Camera");
        var d = SceneHelper.Create<DragRotator>("Rotator");
        Input.SetMousePosition(new Vector3(640, 100, 0));
        d.OnPointerDown(Pointer(640, 100, 0));
        Input.SetMousePosition(new Vector3(960, 100, 0));   // a quarter width right: -100 degrees
        Engine.Frame();
        Assert.Equal(260f, Yaw(d.m_rotateTarget), 2);
        // A pointer-up from finger 1 must not end the drag that finger 0 began, so the next move
        // still turns the target.
        d.OnPointerUp(Pointer(0, 0, 1));                    // another finger: the drag goes on
        Input.SetMousePosition(new Vector3(320, 100, 0));
        Engine.Frame();
        Assert.Equal(100f, Yaw(d.m_rotateTarget), 2);
        // Once finger 0 is up, further mouse moves leave the yaw at 100.
        d.OnPointerUp(Pointer(0, 0, 0));
        Input.SetMousePosition(new Vector3(960, 100, 0));
        Engine.Frame();
        Assert.Equal(100f, Yaw(d.m_rotateTarget), 2);
    }

    [Fact]
    public void JoystickPublishesStickAndPanelKeepsPlaceAndTaps()
    {
        Engine.Reset();
        var j = SceneHelper.Create<Joystick>("Stick");
        j.m_name = "move";
        j.m_bReturn = true;
        ((RectTransform)j.transform).sizeDelta = new Vector2(180, 240);        // radius 150 - 200/4 = 100
        ((RectTransform)j.m_stick.transform).sizeDelta = new Vector2(120, 160);
        var p = SceneHelper.Create<JoystickPanel>("Panel");
        p.m_strName = "tap";
        p.m_joystick.m_name = "panelStick";
        Engine.Frame();

        Input.SetMousePosition(new Vector3(30, 40, 0));
        j.OnPointerDown(Pointer(30, 40));
        Engine.Frame();
        Assert.True(Joystick.GetValue("move") == new Vector4(0.3f, 0.4f, 0, 0), Joystick.GetValue("move").ToString());
        Input.SetMousePosition(new Vector3(300, 400, 0));  // past the rim: full deflection
        Engine.Frame();
        Assert.True(Joystick.GetValue("move") == new Vector4(0.6f, 0.8f, 0, 0));
        // With m_bReturn set, lifting the pointer resets the published value to zero.
        j.OnPointerUp(Pointer(0, 0));
        Engine.Frame();
        Assert.True(Joystick.GetValue("move") == Vector4.zero);
        j.m_bReturn = false;                               // not returning: the unit direction
        j.OnPointerDown(Pointer(30, 40));
        Engine.Frame();
        Assert.True(Joystick.GetValue("move") == new Vector4(0.6f, 0.8f, 0, 0));

        // In edit mode a press moves the panel's joystick. A second panel with the same m_strName
        // is expected to start its joystick at that spot, (-200, -100).
        p.SwitchEditMode();
        p.OnPointerDown(Pointer(-200, -100));
        var p2 = SceneHelper.Create<JoystickPanel>("Panel2");
        p2.m_strName = "tap";
        p2.m_joystick.m_name = "panelStick2";
        Engine.Frame();
        Assert.Equal(new Vector3(-200, -100, 0), p2.m_joystick.transform.localPosition);

        p.SwitchEditMode();
        p.m_bTapControll = true;
        // Tap control publishes the first touch's position in x and y; after finger 0 is lifted,
        // finger 1's (10, 20) replaces (70, 80).
        p.OnPointerDown(Pointer(70, 80, 0));
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(70, 80) });
        Engine.Frame();
        Assert.True(Joystick.GetValue("tap") == new Vector4(70, 80, 1, -1));
        p.OnPointerDown(Pointer(10, 20, 1));               // finger 0 lifted: finger 1 is the first touch
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(10, 20) });
        Engine.Frame();
        Assert.True(Joystick.GetValue("tap") == new Vector4(10, 20, 1, -1));
    }
}
