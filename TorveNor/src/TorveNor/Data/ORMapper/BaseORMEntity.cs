namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Base of the stored entities. <see cref="BeforeSave"/> is called by the ORM before each store.
    /// </summary>
    [System.Serializable]
    public abstract class BaseORMEntity : IORMEntity
    {
        /// <summary>
        /// Called before the entity is written; subclasses stamp dates or rebuild keys here.
        /// </summary>
        public virtual void BeforeSave()
        {
        }
    }
}
