/*
 * Spins a transform endlessly around one local axis, one full turn every aloundTime seconds. Start
 * records the starting local angles and launches UpdateRotation. Each frame, UpdateRotation sets
 * the chosen axis to that start plus the elapsed fraction of 360 degrees and resets the other two
 * axes to their starting values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoundAnimation : MonoBehaviour
{
	[SerializeField]
    private Transform rotTarget;

    [SerializeField]
    private RotationAxis rotationAxis = RotationAxis.z;
    private enum RotationAxis {
        x,
        y,
        z
    }

    [SerializeField]
    private float aloundTime = 1.0f;
    [SerializeField]
    private RotationDirection rotationDirection;
    private enum RotationDirection
    {
        right,
        left
    }

    private const float AngleWhenOneTurn = 360f;

    private float countTime;
    private bool stopFlag;

    private Vector3 defLocalEularAngle = Vector3.zero;

    private IEnumerator Start()
    {
        if(rotTarget == null) { rotTarget = transform; }
        defLocalEularAngle = rotTarget.localEulerAngles;

        countTime = 0f;
        stopFlag = false;

        StartCoroutine(UpdateRotation());
        yield return null;
    }

    private IEnumerator UpdateRotation()
    {
        while(!stopFlag){
            // A zero or negative period ends the coroutine for good, and nothing here restarts it.
            if(aloundTime <= 0) { yield break; }

            countTime += Time.deltaTime;
            // Resets to zero rather than subtracting, so the leftover time of that frame is
            // dropped.
            if(countTime >= aloundTime){ countTime = 0f; }

            //角度を計算
            float angle = AngleWhenOneTurn * countTime / aloundTime;
            // Right turns are negative; for example, aloundTime 2 and countTime 0.5 give 90
            // degrees, which becomes -90.
            angle *= (rotationDirection == RotationDirection.right) ? -1f : 1f;

            Vector3 localAngle = rotTarget.localEulerAngles;
            switch(rotationAxis) {
                case RotationAxis.x:
                    localAngle.x = defLocalEularAngle.x + angle;
                    localAngle.y = defLocalEularAngle.y;
                    localAngle.z = defLocalEularAngle.z;
                    // Wraps once into 0 to 360: a start of 30 plus -90 gives -60, which is stored
                    // as 300.
                    if(localAngle.x > AngleWhenOneTurn) { localAngle.x -= AngleWhenOneTurn; } 
                    if(localAngle.x < 0) { localAngle.x += AngleWhenOneTurn; }
                    break;
                case RotationAxis.y:
                    localAngle.x = defLocalEularAngle.x;
                    localAngle.y = defLocalEularAngle.y + angle;
                    localAngle.z = defLocalEularAngle.z;
                    if(localAngle.y > AngleWhenOneTurn) { localAngle.y -= AngleWhenOneTurn; } 
                    if(localAngle.y < 0) { localAngle.y += AngleWhenOneTurn; }
                    break;
                case RotationAxis.z:
                    localAngle.x = defLocalEularAngle.x;
                    localAngle.y = defLocalEularAngle.y;
                    localAngle.z = defLocalEularAngle.z + angle;
                    if(localAngle.z > AngleWhenOneTurn) { localAngle.z -= AngleWhenOneTurn; } 
                    if(localAngle.z < 0) { localAngle.z += AngleWhenOneTurn; }
                    break; 
            }

            // Writing all three angles every frame undoes any other change to the target's local
            // rotation.
            rotTarget.localEulerAngles = localAngle;
            yield return null;
        }
    }
}
