using UnityEngine;
using DG.Tweening;

[CreateAssetMenu(menuName = "Camera VFX/TacticalCards/BrickWall")]
public class BrickWallCameraAction : CameraAction
{
    /// <summary>
    /// Entry point for the effect. The base call runs first so m_camera and m_tcLogic are set
    /// before BrickWall reads them.
    /// </summary>
    public override void PlayVFX(CameraController camera, int teamID, TacticalCardLogic tcLogic, GameObject target)
    {
        base.PlayVFX(camera, teamID, tcLogic, target);
        // The wall is only created when the camera move completes, not when this is called.
        BrickWall();
    }

    /// <summary>
    /// Assumes m_tcLogic is a TCBrickwall; any other card logic makes the cast throw.
    /// </summary>
    private void BrickWall()
    {
        //Gets the script behind the object who fired this camera action
        TCBrickwall brickWallLogic = (TCBrickwall)m_tcLogic;

        //Necessary components seperated for organization
        Transform Camera = m_camera.transform;
        // Timing values come from the team's camera settings. Every tween uses SetUpdate(true) so
        // the slowed time scale cannot stretch the move or the wait.
        TeamCameraValues cameraValues = GetCamValues();
        Vector3 positionOffset = GetFocusPositionOffset();

        //Start the sequence to actually play out the vfx
        Sequence VFXSeq = DOTween.Sequence()
            .Append(Camera.DOLocalMove(positionOffset, cameraValues.m_easeInTime)
            .SetEase(cameraValues.m_easeInCurve)
            .OnComplete(() =>
            { brickWallLogic.CreateBrickWall(); }))
            .SetUpdate(true)
            //The following tweens are seperated by an insert so that they start at the same time as the first one
            .Insert(0, Camera.DOLocalRotate(cameraValues.m_focusRotationOffset, cameraValues.m_easeInTime)
            .SetEase(cameraValues.m_easeInCurve)
            .SetUpdate(true))
            .Insert(0, m_camera.Camera.DOFieldOfView(cameraValues.m_FOV, cameraValues.m_easeInTime)
            .SetUpdate(true))
            .Insert(0, DOTween.To(() => Time.timeScale, x => Time.timeScale = x, cameraValues.m_timeScaleAtFocus, cameraValues.m_easeInTime)
            .SetUpdate(true))
            //After a certain time has passed, go back to what the camera was doing before the effect was played.
            .AppendInterval(cameraValues.m_waitTime)
            .OnComplete(() => { GoBackToDefaultCam(); })
            .SetUpdate(true);

    }
}
