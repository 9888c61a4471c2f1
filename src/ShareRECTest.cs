/*
 * Adds one recording demo component at startup based on the inspector-set type: RECBar gets
 * RECBarTest, anything else gets RECClassicTest.
 */
using UnityEngine;

public class ShareRECTest : MonoBehaviour {

    public DemoType type = DemoType.RECClassic;

    void Start() {
        switch (type) {
            case DemoType.RECBar:
                gameObject.AddComponent<RECBarTest>();
                break;
            default:
                gameObject.AddComponent<RECClassicTest>();
                break;
        }
    }

    public enum DemoType {
        RECBar, RECClassic
    }
}
