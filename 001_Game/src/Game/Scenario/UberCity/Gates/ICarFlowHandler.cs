/*
 * Receives a car's barrel-reached, barrel-passed and limit-reached events, and supplies the
 * EndLimit value.
 */
namespace Game.Scenario.UberCity.Gates
{
    public interface ICarFlowHandler
    {
        void OnBarrelReached(UbercityGatesCar car);

        void OnBarrelPassed(UbercityGatesCar car);

        void OnCarReachedLimit(UbercityGatesCar car);

        float EndLimit { get; }
    }
}
