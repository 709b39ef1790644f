/*
 * Starts the first EndingBase found in the scene with itself as controller; showResult only
 * prints.
 */
using UnityEngine;

/// <summary>
/// エンディングのテストをするやつ
/// </summary>
public class EndingTester : GameOverController {

    protected override void Start() {
        EndingBase b = FindObjectOfType<EndingBase>();
        b.startAnimation(this);
    }
    public override void showResult() {
        print("test end");
    }
}
