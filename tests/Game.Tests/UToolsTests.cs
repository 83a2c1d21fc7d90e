/*
 * Checks uTools UI components on bare objects in the "Test" scene: tween timing and end values,
 * dragging that moves another transform, and slider and button colour tints. Each test builds its
 * objects with UiObject, then advances time with EngineHost.Wait or Frame, or calls pointer
 * handlers directly. The assembly attribute runs all tests one at a time, since they share the
 * static EngineHost.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using uTools;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UToolsTests
{
    /// <summary>
    /// Starts the engine on the "Test" scene, then adds a RectTransform for the uTools components
    /// to drive.
    /// </summary>
    static GameObject UiObject(string name)
    {
        EngineHost.Start("Test");
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        return go;
    }

    [Fact]
    public void TweensRunFromStartToEndAfterTheirDelayThenStop()
    {
        GameObject go = UiObject("Panel");
        // From, to, a 1-second duration and a 0.5-second delay: at 0.4 s nothing has moved, at 1.0
        // s the tween is halfway (x near 50, scale near 1), and at 2.0 s it has ended.
        uTweenAnchoredPosition move = uTweenAnchoredPosition.Begin(go, Vector3.zero, new Vector3(100f, 0f, 0f), 1f, 0.5f);
        uTweenRotation turn = uTweenRotation.Begin(go, Vector3.zero, new Vector3(0f, 0f, 90f), 1f, 0.5f);
        // With target cleared, the rotation still lands on this object's transform, as the final
        // check shows.
        turn.target = null;
        uTweenScale grow = uTweenScale.Begin(go, Vector3.zero, new Vector3(2f, 2f, 2f), 1f, 0.5f);

        EngineHost.Wait(0.4f);
        Assert.Equal(0f, go.GetComponent<RectTransform>().anchoredPosition.x);

        EngineHost.Wait(0.6f);
        float x = go.GetComponent<RectTransform>().anchoredPosition.x;
        Assert.InRange(x, 40f, 60f);
        Assert.InRange(go.transform.localScale.x, 0.8f, 1.2f);
        Assert.True(move.enabled);

        EngineHost.Wait(1f);
        Assert.Equal(100f, go.GetComponent<RectTransform>().anchoredPosition.x, 3);
        Assert.Equal(2f, go.transform.localScale.x, 3);
        Assert.Equal(Quaternion.Euler(0f, 0f, 90f).z, go.transform.localRotation.z, 3);
        Assert.False(move.enabled || turn.enabled || grow.enabled);
    }

    [Fact]
    public void DragMovesTheTargetByThePointersDelta()
    {
        GameObject go = UiObject("Handle");
        GameObject other = new GameObject("Other");
        other.AddComponent<RectTransform>().localPosition = new Vector3(10f, 20f, 2f);
        uDragObject drag = go.AddComponent<uDragObject>();
        drag.target = other.GetComponent<RectTransform>();

        // The delta (5, -3) moves the target from (10, 20, 2) to (15, 17, 2); z is kept and the
        // handle stays put.
        drag.OnDrag(new PointerEventData { delta = new Vector2(5f, -3f) });
        EngineHost.Wait(0.2f);

        Assert.Equal(new Vector3(15f, 17f, 2f), other.transform.localPosition);
        Assert.Equal(Vector3.zero, go.transform.localPosition);
    }

    [Fact]
    public void SliderColourFollowsItsValue()
    {
        GameObject go = UiObject("Slider");
        Slider slider = go.AddComponent<Slider>();
        Image fill = go.AddComponent<Image>();
        go.AddComponent<uSliderColors>().target = fill;
        EngineHost.Frame();
        // Value 0 gives red, 0.75 lies halfway from yellow to green, and 1 gives green.
        Assert.Equal(Color.red, fill.color);

        slider.value = 0.75f;
        Assert.Equal(Color.Lerp(Color.yellow, Color.green, 0.5f), fill.color);

        slider.value = 1f;
        Assert.Equal(Color.green, fill.color);
    }

    [Fact]
    public void ButtonColourChangesOnPressAndBackOnReleaseWhileInteractable()
    {
        GameObject go = UiObject("Button");
        Button button = go.AddComponent<Button>();
        Image image = go.AddComponent<Image>();
        uButtonColor tint = go.AddComponent<uButtonColor>();
        tint.to = new Color(0.5f, 0.5f, 0.5f);
        EngineHost.Frame();

        // Pressing sets the "to" colour and releasing restores white; once the button is not
        // interactable, a press leaves the colour unchanged.
        tint.OnPointerDown(new PointerEventData());
        Assert.Equal(tint.to, image.color);
        tint.OnPointerUp(new PointerEventData());
        Assert.Equal(Color.white, image.color);

        button.interactable = false;
        tint.OnPointerDown(new PointerEventData());
        Assert.Equal(Color.white, image.color);
    }
}
