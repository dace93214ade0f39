/*
 * Turns four shield lab machines on a circle of radius radius around the y axis, in response to
 * drags, swipes and clicks. Each Machine wraps one object and keeps its own angle in [-180, 180].
 * A machine whose angle is within half the spacing of 0 counts as selected, and a change of
 * selection updates the name label and fires the machine-changed callback. dragState goes from
 * Waiting to Dragging on drag start, to Tweening whenever a snap or click rotation starts, and
 * back to Waiting only in OnTweenerFinished. isLock blocks all input.
 */
using UnityEngine;

public class ShieldLabRotateModel : MonoBehaviour
{
    public GameObject[] objMachines;
    public UILabel lblMachineName;
    public BoxCollider colliderAntimatterIcon;

    /// <summary>
    /// Distance of each machine from the center. Machines start at (0, 0, -radius) and are rotated
    /// about y from there.
    /// </summary>
    public float radius;
    /// <summary>
    /// Degrees of rotation per unit of horizontal drag. OnDrag flips the sign.
    /// </summary>
    public float deltaToDegreeRate;

    /// <summary>
    /// Minimum absolute value of accumulated x distance divided by accumulated time for a drag to
    /// count as a swipe to the next machine.
    /// </summary>
    public float SwipeVelocityThreshold;

    public Camera camera;
    private Machine[] machines;
    private Vector2 dragDirection = Vector2.zero;
    private float dragTime;
    private Machine curMachine;
    private DRAG_GESTURE_TYPE dragGestureType;
    private DRAG_EVENT_STATE dragState;
    private float degreeBetweenMachines;
    private bool isLock;
    private bool reserveCollectAntimatterIcon;

    public enum DRAG_GESTURE_TYPE
    {
        None,
        Left,
        Right
    };
    public enum DRAG_EVENT_STATE
    {
        Waiting,
        Dragging,
        Tweening
    };

    public delegate void OnMachineChangedDelegate(SHIELD_LAB shieldLab);
    public delegate void OnClickAntimatterIconDelegate(bool checkCapacityBeforeCollect);

    private OnMachineChangedDelegate onMachineChangedDelegate;
    private OnClickAntimatterIconDelegate onClickAntimatterIconDelegate;

    public void Init(SHIELD_LAB shieldLab,
        OnMachineChangedDelegate onMachineChangedDelegate,
        OnClickAntimatterIconDelegate onClickAntimatterIconDelegate)
    {
        this.onMachineChangedDelegate = onMachineChangedDelegate;
        this.onClickAntimatterIconDelegate = onClickAntimatterIconDelegate;

        // Machines are placed 90 degrees apart so that shieldLab starts at 0. For example, value 2
        // gives degree 90, and indexes 0 to 3 get 90, 0, -90 and -180, which leaves index 1
        // selected. Machine objects are created once and reused on later calls.
        Vector3 defaultPosition = new Vector3(0, 0, -radius);
        // The count of four is repeated in several methods. objMachines index i belongs to
        // SHIELD_LAB value i + 1.
        int machineCount = 4;
        degreeBetweenMachines = 360.0f / machineCount;

        if (null == machines)
        {
            machines = new Machine[machineCount];
        }

        float degree = ((int)shieldLab - 1) * degreeBetweenMachines;
        for (int index = 0; index < machineCount; ++index)
        {
            if (null == machines[index] && objMachines.Valid(index))
            {
                machines[index] = new Machine((SHIELD_LAB)(index + 1), objMachines[index]);
            }
            machines[index].Init(degree + -degreeBetweenMachines * index, defaultPosition, degreeBetweenMachines);
        }

        // The icon collider stays off; OnClick turns it on only for its own raycast.
        colliderAntimatterIcon.enabled = false;

        SetMachine(machines[(int)shieldLab - 1]);
    }

    public void SetLock(bool isLock)
    {
        this.isLock = isLock;
    }

    private void OnClick()
    {
        // Machine colliders and the icon collider are on only during this raycast. The other
        // machines' colliders are on, the current machine's collider is off, and the icon's
        // collider is on only while the antimatter generator is selected. The mask uses only the
        // icon's layer, so a machine collider is hit only if it shares that layer.
        if (isLock || (int)dragState != (int)DRAG_EVENT_STATE.Waiting)
            return;

        int machineCount = 4;
        Collider[] collider = new Collider[machineCount];
        for (int index = 0; index < machineCount; ++index)
        {
            if (machines.Valid(index))
            {
                Collider c = machines[index].GetCollider();
                collider[index] = c;
                if( c != null)
                    c.enabled = curMachine != machines[index];
            }
        }

        colliderAntimatterIcon.enabled = curMachine != null && curMachine.ShieldLab == SHIELD_LAB.ANTIMATTER_GENERATOR;

        Ray ray = camera.ScreenPointToRay(UICamera.lastTouchPosition);
        RaycastHit hitInfo;
        Physics.Raycast(ray, out hitInfo, Mathf.Infinity, 1 << colliderAntimatterIcon.gameObject.layer);

        SHIELD_LAB shieldLab = SHIELD_LAB.NONE;
        colliderAntimatterIcon.enabled = false;

        for (int index = 0; index < machineCount; ++index)
        {
            Collider c = collider[index];
            if (c == null)
                continue;

            c.enabled = false;
            // Only a machine other than the current one can match, because the current machine's
            // collider was off during the raycast.
            if (c == hitInfo.collider)
            {
                shieldLab = (SHIELD_LAB)(index + 1);
            }
        }


        if (shieldLab != SHIELD_LAB.NONE)
        {
            bool cliskSh = ClickMachine(shieldLab);
            // When a click brings the antimatter generator to the front, the icon callback waits
            // until OnTweenerFinished.
            if (cliskSh && (shieldLab == SHIELD_LAB.ANTIMATTER_GENERATOR))
                reserveCollectAntimatterIcon = true;
        }
        else if (colliderAntimatterIcon == hitInfo.collider && onClickAntimatterIconDelegate != null)
        {
            // checkCapacity = false. bcs it will be executed after finished animation.
            onClickAntimatterIconDelegate(false);
        }
    }

    private void OnDragStart()
    {
        if (isLock || (int)dragState != (int)DRAG_EVENT_STATE.Waiting)
            return;

        SetDragGestureType(DRAG_GESTURE_TYPE.None);
        dragState = DRAG_EVENT_STATE.Dragging;
    }

    private void OnDragEnd()
    {
        if (isLock || dragState != DRAG_EVENT_STATE.Dragging)
            return;

        // Rotating by the negative of the current angle puts the current machine back at 0. A
        // swipe adds or removes one spacing. For example, a fast Left drag that leaves the current
        // machine at 30 gives -30 + 90 = 60, so the machine that was at -60 ends at 0.
        float degree = -curMachine.GetDegree();
        if (dragGestureType != DRAG_GESTURE_TYPE.None)
        {
            // A drag that is too slow becomes a plain recentering. The dragTime == 0 check guards
            // the division.
            if (dragTime == 0 || Mathf.Abs(dragDirection.x / dragTime) < SwipeVelocityThreshold)
            {
                dragGestureType = DRAG_GESTURE_TYPE.None;
            }
            else if ((dragGestureType == DRAG_GESTURE_TYPE.Left && degree > 0)
                     || (dragGestureType == DRAG_GESTURE_TYPE.Right && degree < 0))
            {
                dragGestureType = DRAG_GESTURE_TYPE.None;
            }
        }

        switch (dragGestureType)
        {
            case DRAG_GESTURE_TYPE.None:
                break;
            case DRAG_GESTURE_TYPE.Left:
                degree += degreeBetweenMachines;
                break;
            case DRAG_GESTURE_TYPE.Right:
                degree -= degreeBetweenMachines;
                break;
        }

        RotateMachinesWithTweener(degree);
    }

    private void OnDrag(Vector2 delta)
    {
        if (isLock || dragState != DRAG_EVENT_STATE.Dragging)
            return;

        // The view rotates with the finger. A positive delta.x, tracked as Right, gives a negative
        // rotation.
        RotateMachines(-delta.x * deltaToDegreeRate);

        switch (dragGestureType)
        {
            case DRAG_GESTURE_TYPE.None:
                {
                    // The first non-zero delta only sets the direction. SetDragGestureType zeroes
                    // the totals, so that first delta is not counted.
                    if (delta.x > 0)
                    {
                        SetDragGestureType(DRAG_GESTURE_TYPE.Right);
                    }
                    else if (delta.x < 0)
                    {
                        SetDragGestureType(DRAG_GESTURE_TYPE.Left);
                    }
                }
                break;
            case DRAG_GESTURE_TYPE.Left:
            case DRAG_GESTURE_TYPE.Right:
                {
                    // A change of direction resets the gesture and its totals. Once some distance
                    // has built up, a delta.x of exactly 0 also counts as a change of direction.
                    if ((delta.x >= 0 && dragDirection.x < 0) || (delta.x <= 0 && dragDirection.x > 0))
                    {
                        SetDragGestureType(DRAG_GESTURE_TYPE.None);
                    }
                    else
                    {
                        dragDirection += delta;
                        dragTime += Time.deltaTime;
                    }
                }
                break;
        }
    }

    private bool ClickMachine(SHIELD_LAB shieldLab)
    {
        // Returns true only when it has started a rotation that brings another machine to 0. It
        // returns false when input is locked, a drag or tween is in progress, or the machine is
        // already current or out of range.
        if (isLock || (int)dragState != (int)DRAG_EVENT_STATE.Waiting)
            return false;
        
        if (curMachine == null || curMachine.ShieldLab == shieldLab)
            return false;

        if (!machines.Valid((int)shieldLab - 1))
            return false;

        Machine machine = machines[(int)shieldLab - 1];
        if (machine == null)
            return false;

        RotateMachinesWithTweener(-machine.GetDegree());

        return true;
    }

    private void RotateMachines(float degree)
    {
        int machineCount = 4;
        for (int index = 0; index < machineCount; ++index)
        {
            if (machines.Valid(index))
            {
                machines[index].Rotate(degree);
                bool isSelected = machines[index].IsSelected();
                // When the selection changes mid-drag, the gesture is reset, so a swipe is
                // measured only from the most recent selection change.
                if (isSelected && machines[index] != curMachine)
                {
                    SetMachine(machines[index]);
                    SetDragGestureType(DRAG_GESTURE_TYPE.None);
                }
            }
        }
    }

    private void RotateMachinesWithTweener(float degree)
    {
        int machineCount = 4;
        for (int index = 0; index < machineCount; ++index)
        {
            if (machines.Valid(index))
            {
                // Every machine gets the same delta. RotateWithTweener sets the target angle at
                // once, so the selection and name label change when the tween starts. The state
                // becomes Tweening even if no tween started.
                machines[index].RotateWithTweener(degree);
                bool isSelected = machines[index].IsSelected();
                if (isSelected && machines[index] != curMachine)
                {
                    SetMachine(machines[index]);
                }
            }
        }

        dragState = DRAG_EVENT_STATE.Tweening;
    }

    private void SetMachine(Machine machine)
    {
        // Init also calls this, so the callback fires once during setup.
        if (null == machine)
            return;

        curMachine = machine;
        lblMachineName.text = curMachine.GetName();

        if (onMachineChangedDelegate != null)
        {
            onMachineChangedDelegate(curMachine.ShieldLab);
        }
    }

    private void SetDragGestureType(DRAG_GESTURE_TYPE dragGestureType)
    {
        // Every change of gesture zeroes the accumulated distance and time.
        this.dragGestureType = dragGestureType;
        dragDirection = Vector2.zero;
        dragTime = 0.0f;
    }

    public void OnTweenerFinished()
    {
        // Input returns to Waiting. A deferred antimatter click then runs with a capacity check,
        // because the UI has been updated by this point.
        SetDragGestureType(DRAG_GESTURE_TYPE.None);
        dragState = DRAG_EVENT_STATE.Waiting;

        if (reserveCollectAntimatterIcon)
        {
            reserveCollectAntimatterIcon = false;
            if (onClickAntimatterIconDelegate != null)
            {
                // CheckCapacity = true.
                // Because the the ui is changed after finished animation.
                onClickAntimatterIconDelegate(true);
            }
        }
    }

    /// <summary>
    /// One machine on the circle. degree is its logical angle, kept apart from the transform so
    /// that selection can be read without the transform.
    /// </summary>
    public class Machine
    {
        private SHIELD_LAB shieldLab;
        private Transform machineTransform;
        private TweenEulerRotation tweener;
        private float defaultTweenerDuration;
        private BoxCollider collider;
        private float degree;

        private float degreeBetweenMachines;

        public Machine(SHIELD_LAB shieldLab, GameObject objMachine)
        {
            // With a null object the fields stay unset.
            if (objMachine == null)
            {
                Debug.LogError("objMachine is null", LogFilter.SYSTEM);
                return;
            }

            this.shieldLab = shieldLab;

            machineTransform = objMachine.transform;
            tweener = objMachine.GetComponent<TweenEulerRotation>();
            collider = objMachine.GetComponentInChildren<BoxCollider>();
            if (tweener != null)
            {
                defaultTweenerDuration = tweener.duration;
            }
        }

        public SHIELD_LAB ShieldLab
        {
            get { return shieldLab; }
        }

        public void Init(float degree, Vector3 defaultPosition, float degreeBetweenMachines)
        {
            // defaultPosition is rotated about y by degree. For example, with radius 5, degree 0
            // gives (0, 0, -5) and degree 90 gives (-5, 0, 0).
            machineTransform.localPosition = Quaternion.Euler(0.0f, degree, 0.0f) * defaultPosition;
            this.degree = NormalizeDegree(degree);
            this.degreeBetweenMachines = degreeBetweenMachines;

            if (collider != null)
                collider.enabled = false;
        }

        public void Rotate(float deltaDegree)
        {
            // A drag moves the position directly, without the tweener.
            machineTransform.localPosition = Quaternion.Euler(0.0f, deltaDegree, 0.0f) * machineTransform.localPosition;

            degree += deltaDegree;
            degree = NormalizeDegree(degree);
        }

        public void RotateWithTweener(float deltaDegree)
        {
            if (tweener == null)
            {
                Debug.LogError("tweener is null", LogFilter.SYSTEM);
                return;
            }

            // A request that arrives while a tween is running is ignored, so the stored angle
            // changes only for tweens that actually start. The duration scales with the angle: 90
            // degrees takes the default duration, 180 takes twice as long and 45 takes half as
            // long.
            if (!tweener.enabled)
            {
                tweener.tweenFactor = 0.0f;
                tweener.to = new Vector3(0.0f, deltaDegree, 0.0f);
                tweener.duration = (degreeBetweenMachines != 0) ? (defaultTweenerDuration * Mathf.Abs(deltaDegree / degreeBetweenMachines)) : 0.0f;
                tweener.enabled = true;

                degree += deltaDegree;
                degree = NormalizeDegree(degree);
            }
        }

        public string GetName()
        {
            int machineLevel = Global.me.shieldLabInfo.GetMachineLevel(shieldLab);
            return MyShieldLabInfo.GetName(shieldLab, machineLevel);
        }

        public bool IsSelected()
        {
            // With a 90-degree spacing the window is (-45, 45]. One of four machines spaced 90
            // degrees apart falls inside it.
            return (degree <= degreeBetweenMachines * 0.5f) && (degree > -degreeBetweenMachines * 0.5f);
        }

        public float GetDegree()
        {
            return degree;
        }

        public Collider GetCollider()
        {
            return collider;
        }

        /// <summary>
        /// Wraps the angle into [-180, 180]. For example, 270 becomes -90 and -200 becomes 160.
        /// Both -180 and 180 stay as they are.
        /// </summary>
        private float NormalizeDegree(float degree)
        {
            for (; degree > 180.0f; degree -= 360.0f)
            {
            }

            for (; degree < -180.0f; degree += 360.0f)
            {
            }

            return degree;
        }
    }
}
