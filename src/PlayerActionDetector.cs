/*
 * Handles one player's interaction with the kitchen. Each frame it picks the nearest actionable
 * and nearest carryable from two detectors and marks them as current, and the input callbacks act
 * on those picks. The held object is stored in carrySlotCarryable and parented to carrySlot.
 * Picking up, placing, filling containers, swallowing, eating, creating and throwing all move
 * objects in or out of that slot. Holding the interact button drives progress on the current
 * actionable every frame. Another player can take an object straight out of this player's hands
 * through DropCarryable.
 */
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerActionDetector : MonoBehaviour
{
    [Required]
    public Detector actionableDetector;
    [Required]
    public Detector carryableDetector;

    [ReadOnly]
    public Actionable currentActionable;

    [ReadOnly]
    public Carryable currentCarryable;

    /// <summary>
    /// Held objects are parented here. Taking an object from another player expects this
    /// transform's parent to hold that player's PlayerActionDetector.
    /// </summary>
    public Transform carrySlot;
    [ReadOnly]
    public Carryable carrySlotCarryable;
    [SerializeField]
    private Animator playerAnimator;

    private static readonly int KarateChop = Animator.StringToHash("KarateChop");

	// Throwing goes like this:
	// 1. Start pressed button -> Start charging throw
	// 2. End button press -> End charging, throw held object
	public float ThrowUpParameter = 0.0f;
	/// <summary>
	/// Throw speed range: x applies to an instant release, y to a hold of MaxThrowTime seconds or
	/// longer.
	/// </summary>
	public Vector2 MinMaxThrowSpeed = new Vector2(0f, 1f);
	public float MaxThrowTime = 0.0f;
	private float StartThrowTime = 0.0f;
    private bool Throwing = false;

	/// <summary>
	/// True while the interact button is held; Update calls Progress on the current actionable
	/// every frame it stays set.
	/// </summary>
	private bool isProgressActionable = false;

    [Header("Feedbacks")]
    public MMF_Player putFeedbacks;

	public void Update()
    {
        // Detect closest actionable
        if(actionableDetector.CollidersNumber > 0)
        {
            var potentialActionable = GetClosestActionable();
            // Only a collider with an Actionable component counts; a nearest collider without one
            // clears the selection.
            if (potentialActionable.TryGetComponent<Actionable>(out var actionable))
            {
                // The previous pick is unmarked first, even when it is the same object, which is
                // then marked again.
                currentActionable?.UnmarkAsCurrent();

                // While the hands are full, a Kill actionable is not selected, so it is neither
                // highlighted nor progressed.
                if(actionable.actionType == Actionable.ActionType.Kill && carrySlotCarryable != null) {
                    currentActionable = null;

                } else {
                    currentActionable = actionable;
                    currentActionable.MarkAsCurrent();
                }
            }
            else
            {
                currentActionable?.UnmarkAsCurrent();
                currentActionable = null;
            }
        }
        else
        {
            currentActionable?.UnmarkAsCurrent();
            currentActionable = null;
        }

        // Detect closest carryable
        if (carryableDetector.CollidersNumber > 0)
        {
            var potentialCarryable = GetClosestCarryable();

            // The carryable pick is refreshed only while the hands are empty; while something is
            // held, the last pick stays as it was.
            if(carrySlotCarryable == null)
            {
                if (potentialCarryable != null && potentialCarryable.TryGetComponent<Carryable>(out var carryable))
                {
                    // IsUnityNull also catches a carryable whose object has been destroyed, which
                    // a plain null check would miss.
                    if (!currentCarryable.IsUnityNull())
                    {
                        currentCarryable.UnmarkAsCurrent();
                    }

                    currentCarryable = carryable;
                    currentCarryable.MarkAsCurrent();
                }
                else
                {
                    if (!currentCarryable.IsUnityNull())
                    {
                        currentCarryable?.UnmarkAsCurrent();
                        currentCarryable = null;
                    }
                }
            }
        }
        else
        {
            if (currentCarryable != null)
            {
                currentCarryable?.UnmarkAsCurrent();
                currentCarryable = null;
            }
        }


        // Actionable progress
        if(isProgressActionable && currentActionable != null) {

            // Progress is skipped for a Kill actionable while something is held.
            if (currentActionable.actionType == Actionable.ActionType.Kill && carrySlotCarryable != null) {
                return;
            }

            currentActionable.Progress(this);
        }


    }

    public void TriggerKillingAnimation()
    {
        playerAnimator.SetTrigger(KarateChop);
    }

    /// <summary>
    /// Returns the detected collider whose bounds centre is nearest the detector. Only colliders
    /// within 10000 units count, and because the compare is &lt;=, a later collider wins a tie.
    /// </summary>
    private Collider GetClosestActionable()
    {
        Collider foundCollider = null;
        float minDistanceFound = 10000;
        for (int i=0; i < actionableDetector.CollidersNumber; i++)
        {
            var collider = actionableDetector.Colliders[i];


            var distance = (actionableDetector.transform.position - collider.bounds.center).magnitude;
            Debug.Log(collider.gameObject.name + " " + distance);
            if (distance <= minDistanceFound)
            {
                foundCollider = collider;
                minDistanceFound = distance;
            }
        }
        return foundCollider;
    }
    /// <summary>
    /// Same search as for actionables, but empty entries are skipped, and a strict compare keeps
    /// the earlier collider on a tie.
    /// </summary>
    private Collider GetClosestCarryable()
    {
        Collider foundCollider = null;
        float minDistanceFound = 10000;
        for (int i=0; i < carryableDetector.CollidersNumber; i++)
        {
            var collider = carryableDetector.Colliders[i];
            if (collider == null)
                continue;

            var distance = (carryableDetector.transform.position - collider.bounds.center).magnitude;
            Debug.Log(collider.gameObject.name + " " + distance);
            if (distance < minDistanceFound)
            {
                foundCollider = collider;
                minDistanceFound = distance;
            }
        }
        return foundCollider;
    }

    public void OnInteract(InputAction.CallbackContext callbackContext) 
    {
        // On press, if the container on the current actionable can take the held object's
        // ingredient, the ingredient is moved across instead of starting progress. MakeTransfer
        // returns the object that ends up in hand, which is then grabbed and reparented to the
        // slot.
        if(callbackContext.phase == InputActionPhase.Started && carrySlotCarryable != null  && currentActionable != null && currentActionable.attachedCarryable != null && currentActionable.attachedCarryable.IsContainer && carrySlotCarryable.HasTransferableIngredient() && currentActionable.attachedCarryable.CanAddIngridientInside(carrySlotCarryable.transferableIngerdient))
        {
            carrySlotCarryable = carrySlotCarryable.MakeTransfer(currentActionable.attachedCarryable);
            carrySlotCarryable.Grab();
            carrySlotCarryable.transform.SetParent(carrySlot);
        }
        else if(callbackContext.phase == InputActionPhase.Started)
        {
            // Any other press starts progress and release stops it; the work itself happens in
            // Update.
            isProgressActionable = true;
        }
        else if(callbackContext.phase == InputActionPhase.Canceled)
        {
            isProgressActionable = false;
        }

    }

    public void OnAttack(InputAction.CallbackContext callbackContext)
    {
        if(callbackContext.phase == InputActionPhase.Started )
        {
            // With hands full and something to act on, the actionable's container, or else its
            // action type, decides where the held object goes.
            if(carrySlotCarryable != null && currentActionable != null)
            {
                if(currentActionable.attachedCarryable != null && currentActionable.attachedCarryable.IsContainer)
                {
                    if(currentActionable.attachedCarryable.CanAddIngridientInside(carrySlotCarryable))
                    {
                        // The whole held object goes into the container and the hands are emptied.
                        currentActionable.attachedCarryable.AddIngredientInside(carrySlotCarryable);
                        carrySlotCarryable = null;
                    }
                }
                else if(currentActionable.actionType == Actionable.ActionType.Place || currentActionable.actionType == Actionable.ActionType.Fulfill)
                {
                    // Placing only works on a spot that holds nothing yet.
                    if(currentActionable.attachedCarryable == null)
                    {
                        carrySlotCarryable?.Release(currentActionable);
                        currentActionable.Attach(carrySlotCarryable);
                        var tableCollider = currentActionable.transform.GetComponent<Collider>();
                        // Sets the object on top of the table's collider: the bounds centre raised
                        // by the full bounds height. For example, centre y 0.5 and height 1 give y
                        // 1.5.
                        carrySlotCarryable.transform.position = tableCollider.bounds.center + Vector3.up * tableCollider.bounds.size.y;
                        carrySlotCarryable.transform.SetParent(null);
                        carrySlotCarryable = null;
                    }
                }
                else if (currentActionable.actionType == Actionable.ActionType.Swallow)
                {
                    // Swallow is only asked when a slot is free, and the hands are emptied only if
                    // it reports success.
                    if (currentActionable.HasFreeSwallowSlot() && currentActionable.Swallow(carrySlotCarryable))
                    {
                        carrySlotCarryable.transform.SetParent(null);
                        carrySlotCarryable = null;
                        currentCarryable = null;
                    }
                } 
                else if (currentActionable.actionType == Actionable.ActionType.Eat)
                {
                    // Eating has no precondition here: the object is released and both picks are
                    // cleared.
                    currentActionable.Eat(carrySlotCarryable);
                    carrySlotCarryable.transform.SetParent(null);
                    carrySlotCarryable = null;
                    currentCarryable = null;
                }
            }
            else if(currentActionable != null && currentActionable.attachedCarryable != null)
            {
                // With hands empty and an object sitting on a place, order or swallow spot, takes
                // it off the spot into the hands.
                if(currentActionable.actionType == Actionable.ActionType.Fulfill || currentActionable.actionType == Actionable.ActionType.Place || currentActionable.actionType == Actionable.ActionType.Swallow)
                {
                    var attachedCarryable = currentActionable.attachedCarryable;
                    currentActionable.Unattach();
                    attachedCarryable.Grab();
                    carrySlotCarryable = attachedCarryable;
                    carrySlotCarryable.transform.position = carrySlot.transform.position;
                    carrySlotCarryable.transform.SetParent(carrySlot);
                }
            }
			else
			{
				// When neither branch above applies and no loose carryable is nearby, a Create
				// actionable spawns a new object straight into the hands.
				if (currentActionable != null && !currentActionable.IsUnityNull() && currentCarryable == null)
                {
					if (currentActionable.actionType == Actionable.ActionType.Create)
					{
						var carryable = currentActionable?.Create();
						carryable.Grab();
						carrySlotCarryable = carryable;
						carrySlotCarryable.transform.position = carrySlot.transform.position;
						carrySlotCarryable.transform.SetParent(carrySlot);
					}
				}
			
				else if (currentCarryable != null && carrySlotCarryable == null)
				{
					// If the carryable sits in a slot whose parent has a PlayerActionDetector,
					// that player drops it first, so the object changes hands.
					if(currentCarryable.transform.parent != null && currentCarryable.transform.parent.parent != null)
					{
						var playerActionDetectorObject = currentCarryable.transform.parent.parent.gameObject.GetComponent<PlayerActionDetector>();
						playerActionDetectorObject?.DropCarryable();
					}

                    currentCarryable.Grab();
                    carrySlotCarryable = currentCarryable;
                    carrySlotCarryable.transform.position = carrySlot.transform.position;
                    carrySlotCarryable.transform.SetParent(carrySlot);
                    // A picked-up object that was attached to the current actionable is detached,
                    // freeing the spot.
                    if (currentActionable != null && currentActionable.attachedCarryable == currentCarryable)
                    {
                        currentActionable.Unattach();
                    }
                }
            }
        }
    }
    
    public void OnThrow(InputAction.CallbackContext callbackContext)
    {
        // Press records the start time only when something is held. Release throws if the hold
        // lasted any time and the object is still held.
        if (callbackContext.started && carrySlotCarryable != null && !carrySlotCarryable.IsUnityNull())
		{
			StartThrowTime = Time.time;
			Throwing = true;
		}
		if (callbackContext.canceled)
		{
			float timeDiff = Time.time - StartThrowTime;
			if (timeDiff > 0.0f && carrySlotCarryable != null && !carrySlotCarryable.IsUnityNull())
			{
				Throw(timeDiff);
			}
			Throwing = false;
		}
	}

	private void Throw(float throwTime)
    {
		if (carrySlotCarryable != null && !carrySlotCarryable.IsUnityNull())
		{
            Component carryableToThrow = carrySlotCarryable;
            DropCarryable();
			
			// Hold time is scaled to 0..1 against MaxThrowTime and mapped into MinMaxThrowSpeed.
			// For example, a range of 0 to 10, MaxThrowTime 2 and a 1 second hold give speed 5.
			float ThrowSpeed = Mathf.Lerp(MinMaxThrowSpeed.x, MinMaxThrowSpeed.y, Mathf.Clamp(throwTime / MaxThrowTime, 0f, 1f));
			
			if(carryableToThrow.gameObject.TryGetComponent(out Rigidbody rb))
			{
				rb.constraints = RigidbodyConstraints.None;
				// Constraints are cleared so the body moves freely. The direction is forward
				// tilted up by ThrowUpParameter and normalized, so 1 throws at 45 degrees and
				// ThrowSpeed alone sets the magnitude.
				rb.AddForce(((gameObject.transform.forward + (Vector3.up * ThrowUpParameter)).normalized) * ThrowSpeed, ForceMode.VelocityChange);
			}
			if(carryableToThrow.gameObject.TryGetComponent(out Collider col))
			{
				// The collider is made solid so the flying object hits things instead of passing
				// through.
				col.isTrigger = false;
			}
		}
	}

    /// <summary>
    /// Only unparents the object and empties the slot. Other instances also call it when they take
    /// an object from this player's hands.
    /// </summary>
    private void DropCarryable()
    {
		carrySlotCarryable.transform.SetParent(null);
		carrySlotCarryable = null;
	}
}
