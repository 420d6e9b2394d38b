using ElreZo.StateMachine;
using Game.Combat.Common;
using Pathfinding;
using UnityEngine;


/// <summary>
/// Parent state machine for the bike ride; passes references found from the "Rast" child to the
/// child states.
/// </summary>
public class BikeRide : StateMachineMB
{
    Transform _rastTr;
    Transform rastTr
    {
        get
        {
            // Lookup is cached once found; a missing child makes every property below fail.
            if (_rastTr == null)
            {
                _rastTr = transform.Find("Rast");
            }
            return _rastTr;
        }
    }

    GameCharacter GameCharacterInstance => rastTr.GetComponentInParent<GameCharacter>();
    Rigidbody2D RigidBodyInstance => rastTr.GetComponentInParent<Rigidbody2D>();
    BikeFightMovement PlayerBikeMovement => rastTr.GetComponent<BikeFightMovement>();
    /// <summary>
    /// Reads the cached field directly, so it is null until rastTr has been read once.
    /// </summary>
    AILerp AiLerpInstance => _rastTr.GetComponentInParent<AILerp>();
    AIDestinationSetter AiDestinationInstance => rastTr.GetComponentInParent<AIDestinationSetter>();


    public override void Initialize(IState parent, Transform objectTr)
    {
        //----Rigidbody Settings----
        //Que tenga desactivado el bodyType, para luego al entrar en combate, se le active cuando el state esta listo
        DeactivateRigidBody();

        base.Initialize(parent, objectTr);

        // The ride object stays hidden until the state is entered.
        gameObject.SetActive(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        // Physics is switched on before the object is shown and before the first child state
        // starts.
        ActivateRigidBody();
        //----Visual Settings----
        gameObject.SetActive(true);

        //----First State Settings----
        GoToBikeFightFreeMove();
    }

    protected override void OnStateAdded(IState state)
    {
        base.OnStateAdded(state);

        // Notifico estados que necesitan referencia al char controller
        if (state is IConfigurable<GameCharacter> gameCharacterConfigurable)
        {
            gameCharacterConfigurable.Configure(GameCharacterInstance);
        }
        //Notifico los estados que necesitan referencia al rigibody
        if (state is IConfigurable<Rigidbody2D> rigidConfigurable)
        {
            rigidConfigurable.Configure(RigidBodyInstance);
        }
        //Notifico los estados que necesitan referencia al AILERP
        if (state is IConfigurable<AILerp> aILerpConfigurable)
        {
            aILerpConfigurable.Configure(AiLerpInstance);
        }
        //Notifico los estados que necesitan referencia al AIDESTINATION
        if (state is IConfigurable<AIDestinationSetter> aIDestinationConfigurable)
        {
            aIDestinationConfigurable.Configure(AiDestinationInstance);
        }
        //Notifico los estados que necesitan referencia al BikeFightMovement
        if (state is IConfigurable<BikeFightMovement> playerBike)
        {
            playerBike.Configure(PlayerBikeMovement);
        }
    }

    public override void PerformExit()
    {
        base.PerformExit();

        // Velocity is cleared and the body made kinematic on leaving, so it does not drift while
        // hidden.
        DeactivateRigidBody();

        //----Visual Settings----
        gameObject.SetActive(false);
    }

    public void GoToBikeFightFreeMove()
    {
        SetCurrentState("BikeFightFreeMove");
    }

    public void SetStateByName(string nameState)
    {
        SetCurrentState(nameState);
    }

    void ActivateRigidBody()
    {
        RigidBodyInstance.bodyType = RigidbodyType2D.Dynamic;
    }

    void DeactivateRigidBody()
    {
        //------Rigidbody Settings
        Debug.Log(RigidBodyInstance.gameObject.name);
        RigidBodyInstance.velocity = Vector2.zero;
        RigidBodyInstance.bodyType = RigidbodyType2D.Kinematic;
    }
}
