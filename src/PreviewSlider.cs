/*
 * Slides a strip of pages horizontally to the page of the SelectorButton that the EventSystem has
 * selected. One page is the RectTransform's width. Each physics step it finds the selected
 * object's index among the SelectorButtons under its grandparent. A new index starts an animation
 * from _counter to counter, and setting the public counter directly starts one too. The offset
 * follows the AnimationCurve until its last key time, then snaps to the target page.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PreviewSlider : MonoBehaviour {

    RectTransform rTrans;
    public AnimationCurve curve;
    public int counter;
    int _counter;
    float timer;
    bool animating;
    float startTime;
    public EventSystem eventSystem;

    SelectorButton[] buttons;

    void Start()
    {
        rTrans = GetComponent<RectTransform>();

        buttons = transform.parent.parent.GetComponentsInChildren<SelectorButton>();
    }

    void FixedUpdate()
    {

        GameObject newSelected = eventSystem.currentSelectedGameObject;
        if (newSelected != null)
            Debug.Log(newSelected.name);

        if (newSelected != null && newSelected.GetComponent<SelectorButton>())
        {
            SelectorButton btn = newSelected.GetComponent<SelectorButton>();

            for (int i = 0; i < buttons.Length; i++)
            {
                if (btn == buttons[i])
                {
                    if (i != counter)
                    {
                        _counter = counter;
                        counter = i;

                        animating = true;
                        startTime = Time.time;
                        timer = 0;
                    }
                    break;
                }
            }
        }

        if(_counter != counter && !animating)
        {
            animating = true;
            startTime = Time.time;
            timer = 0;
        }

        if (animating)
        {
            int diff = 0;

            if (counter > _counter)
            {
                diff = -(counter - _counter);
            }
            else if (counter < _counter)
            {
                diff = (_counter - counter);
            }

            // The curve's last key time sets the slide duration, while timer, the value fed to the
            // curve, advances by deltaTime.
            if (Time.time - startTime < curve.keys[curve.keys.Length - 1].time)
            {
                Vector2 pos = rTrans.anchoredPosition;


                // Example: width 100, sliding from page 1 to page 3 gives diff -2, so x = -100 +
                // curve * (-200), which reaches -300 when the curve reads 1.
                pos.x = (-_counter) * rTrans.rect.width + curve.Evaluate(timer) * ((diff) * rTrans.rect.width);

                rTrans.anchoredPosition = pos;

                timer += Time.deltaTime;

            }
            else
            {
                // The slide ends exactly on its page, whatever the curve's last applied value.
                Vector2 pos = rTrans.anchoredPosition;
                pos.x = (-counter) * rTrans.rect.width;
                rTrans.anchoredPosition = pos;

                animating = false;
                _counter = counter;
            }
        }
    }
}
