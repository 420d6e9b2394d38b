namespace Game.Combat.Common
{
    /// <summary>
    /// Something that takes a dependency from whoever builds it; a machine hands each of its
    /// states the dependencies whose IConfigurable they implement.
    /// </summary>
    public interface IConfigurable<in T>
    {
        void Configure(T dependency);
    }
}
