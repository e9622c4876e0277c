// Hold button, thimble, blinkers and spinners, blurred background.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class WidgetsTests
{
    [Fact]
    public void HoldButtonCallsOnHoldOnEnableDownUpClickAndWhileHeld()
    {
        Engine.Reset();
        var button = SceneHelper.Create<UI.Buttons.HoldButton>("Hold");
        int holds = 0, clicks = 0;
        button.m_onHold.AddListener(() => holds++);
        button.onClick.AddListener(() => clicks++);
        button.m_tickSend = true;
        // Toggling the object off and on runs OnEnable, which is expected to fire m_onHold once.
        button.gameObject.SetActive(false);
        button.gameObject.SetActive(true);
        Assert.Equal(1, holds);
        var data = new PointerEventData(null);
        ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerDownHandler);
        Assert.Equal(2, holds);
        // While the pointer is held, each frame adds one hold: 2 + 3 = 5.
        Engine.Frames(3);
        Assert.Equal(5, holds);
        ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerClickHandler);
        // The test expects three more holds after release and click (5 + 3 = 8), and onClick never
        // fires.
        Engine.Frames(3);
        Assert.Equal(8, holds);
        Assert.Equal(0, clicks);
    }

    [Fact]
    public void ThimbleClickedByMouseDownInvokesOnClick()
    {
        Engine.Reset();
        var thimble = SceneHelper.Create<UI.Thimble>("Thimble");
        int clicks = 0;
        thimble.onClick.AddListener(() => clicks++);
        // SendMessage calls Unity's mouse callback directly, so no collider raycast is needed.
        thimble.gameObject.SendMessage("OnMouseDown");
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void BlinkersAndSpinners()
    {
        Engine.Reset();
        var hide = SceneHelper.Create<Utils.AnimationHide>("Blink");
        hide.m_fTime = 0.5f;
        var spin = SceneHelper.Create<Utils.ConstRotation>("Spin");
        spin.yangle = 90;
        var dot = SceneHelper.Create<LevelObjects.EnamyRadarView>("Dot");
        var dotRenderer = dot.gameObject.AddComponent<MeshRenderer>();
        var android = SceneHelper.Create<Utils.DefineSelector>("AndroidOnly");

        Assert.False(android.gameObject.activeSelf);
        Engine.Seconds(0.6f);
        Assert.False(hide.m_content.gameObject.activeSelf);
        Assert.False(dotRenderer.enabled);
        // 0.6 + 0.5 = 1.1 s in total, past the 0.5 s blink time.
        Engine.Seconds(0.5f);
        Assert.True(hide.m_content.gameObject.activeSelf);
        Assert.InRange(spin.transform.localRotation.eulerAngles.y, 95f, 99f);
        Engine.Seconds(4.5f);
        Assert.True(dotRenderer.enabled);
    }

    [Fact]
    public void BlurBackgroundShowsBlurredCaptureThenChildren()
    {
        Engine.Reset();
        var blur = SceneHelper.Create<Utils.BlurBackground>("Blur");
        Assert.False(blur.m_target.enabled);
        Assert.Equal(0f, blur.m_childrens.alpha);
        Engine.Frame();
        var shown = Assert.IsType<RenderTexture>(blur.m_target.texture);
        Assert.True(blur.m_target.enabled);
        Assert.Equal(1f, blur.m_childrens.alpha);
        Assert.Equal(Screen.width, shown.width);
        Assert.Same(shown, Graphics.LastDestination);
        Assert.Equal(2 + blur.iterations, Graphics.BlitCount);
        blur.gameObject.SetActive(false);
        blur.gameObject.SetActive(true);
        Engine.Frame();
        // Unity's overloaded == makes a destroyed RenderTexture equal null, so the old capture was
        // released and a new one assigned.
        Assert.True(shown == null && blur.m_target.texture != null);
    }
}
