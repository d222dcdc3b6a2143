/*
 * Tracks whether a trigger box touches a collider on an allowed layer and remembers that collider.
 * Enter and stay events record the contact, and exit clears it only for the remembered collider.
 * LateUpdate drops a contact whose object was deactivated or whose flag and reference disagree,
 * and callers poll GetValidContact and GetLastCollider.
 */
using UnityEngine;

public class TriggerCollider : MonoBehaviour
{
    [Header("Setup")]
    public LayerMask layer_validLayer;
    public BoxCollider boxCollider_myColllider;

    private bool b_validContact;
    private Collider collider_triggeredObject;

    public bool GetValidContact()
    {
        return b_validContact;
    }

    public Collider GetLastCollider()
    {
        return collider_triggeredObject;
    }

    // Use this for initialization
    void Start()
    {
        if (boxCollider_myColllider != null)
        {
            // Forced to trigger so the box reports contacts instead of blocking movement.
            boxCollider_myColllider.isTrigger = true;
        }
    }

    void LateUpdate()
    {
        if (GetLastCollider() != null)
        {
            // A deactivated object sends no exit event, so without this check the contact would
            // stay set.
            if (!GetLastCollider().gameObject.activeSelf || !GetLastCollider().gameObject.activeInHierarchy)
            {
                Reset();
            }
        }

        // Keeps the flag and the reference in step, for example when the remembered collider was
        // destroyed and now compares equal to null.
        if ((GetValidContact() && GetLastCollider() == null) || (!GetValidContact() && GetLastCollider() != null))
        {
            Reset();
        }
    }

    public void OnTriggerEnter(Collider collider)
    {
        // Objects on other layers are ignored and leave any current contact in place.
        if (StaticMethods.CheckGameObjectLayer(collider.gameObject, layer_validLayer))
        {
            collider_triggeredObject = collider;
            b_validContact = true;
        }
        else
        {
            return;
        }
    }

    public void OnTriggerStay(Collider collider)
    {
        // Re-recorded on every physics step, so a contact cleared by Reset comes back while the
        // overlap continues.
        if (StaticMethods.CheckGameObjectLayer(collider.gameObject, layer_validLayer))
        {
            collider_triggeredObject = collider;
            b_validContact = true;
        }
        else
        {
            return;
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (!GetValidContact() || GetLastCollider() == null)
            return;

        // The exit of a different valid collider is ignored, so with two overlapping only the
        // remembered one clears the contact.
        if (GetLastCollider() == collider)
        {
            b_validContact = false;
            collider_triggeredObject = null;
        }
    }

    public void DisableEnableCollision(bool disable, Collider collider)
    {
        if (collider == null)
        {
            return;
        }
        // Ignored collisions send no exit event, so the remembered contact is cleared here first.
        if (collider == collider_triggeredObject)
        {
            Reset();
        }
        Physics.IgnoreCollision(boxCollider_myColllider, collider, disable);
    }

    public void Reset()
    {
            b_validContact = false;
            collider_triggeredObject = null;
    }
}
