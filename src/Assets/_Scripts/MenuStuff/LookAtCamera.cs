/*
 * Keeps an object turned toward whichever camera the player currently uses, through a
 * LookAtConstraint that is found or added on the same object. Awake configures the constraint,
 * then binds the camera either at once or when the player spawns, and rebinds it whenever the
 * camera mode changes.
 */
using UnityEngine;
using UnityEngine.Animations;

public class LookAtCamera : MonoBehaviour
{
    LookAtConstraint lookAtConstraint;

    void Awake()
    {
        if (!Check())
        {
            Destroy(this);
            return;
        }
        lookAtConstraint.constraintActive = true;
        // Turns the result 180 degrees about Y from pointing straight at the camera.
        lookAtConstraint.rotationOffset = new Vector3(0, 180, 0);
        lookAtConstraint.roll = 0;


        if (!Player.Instance)
        {
            Player.PlayerSpawned += Spawned;
        }
        else Spawned(Player.Instance);

        Player.CameraModeChanged += UpdateFromCameraMode;
    }

    private void Spawned(Player player)
    {
        UpdateFromCameraMode();
    }

    public void UpdateFromCameraMode()
    {
        if (!Check()) return;
        if (lookAtConstraint.sourceCount <= 0)
        {
            lookAtConstraint.AddSource(new ConstraintSource());
        }

        if (!Player.Instance) return;

        // ConstraintSource is a struct, so the edited copy must be written back with SetSource.
        var source = lookAtConstraint.GetSource(0);
        source.weight = 1;
        var cam = Player.Instance.CurrentCamera;
        source.sourceTransform = cam?.transform;
        lookAtConstraint.SetSource(0, source);
    }

    private bool Check()
    {
        if (!this)
        {
            return false;
        }

        if (!transform)
        {
            return false;
        }
        
        if (!gameObject)
        {
            return false;
        }

        if (!TryGetComponent(out lookAtConstraint))
        {
            lookAtConstraint = gameObject.AddComponent<LookAtConstraint>();
        }

        return true;
    }
}
