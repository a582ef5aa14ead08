using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    /// <summary>
    /// The collection half of the provider. A collection's live items are saved by their state,
    /// and the items it has deleted (DeleteAll, DeleteItem) are deleted.
    /// </summary>
    public abstract partial class EntityProvider<EntityType, CollectionType>
    {
        /// <summary>
        /// Saves a collection of Entities to database.
        /// </summary>
        public void Save(ITransactionManager transaction, CollectionType entityCollection)
        {
            if (entityCollection == null)
            {
                return;
            }

            foreach (EntityType entity in entityCollection)
            {
                this.Save(transaction, entity);
            }

            foreach (EntityType entity in entityCollection.DeletedItems)
            {
                this.Save(transaction, entity);
            }
        }

        /// <summary>
        /// Saves a collection of entities and their nested entities to database.
        /// </summary>
        public bool DeepSave(ITransactionManager transaction, CollectionType entityCollection)
        {
            if (entityCollection == null)
            {
                return false;
            }

            foreach (EntityType entity in entityCollection)
            {
                this.DeepSave(transaction, entity);
            }

            foreach (EntityType entity in entityCollection.DeletedItems)
            {
                this.DeepSave(transaction, entity);
            }

            return true;
        }

        /// <summary>
        /// Inserts an entity collection.
        /// </summary>
        protected int Insert(ITransactionManager transaction, CollectionType entityCollection)
        {
            int count = 0;

            foreach (EntityType entity in entityCollection)
            {
                if (this.Insert(transaction, entity))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Updates an entity collection.
        /// </summary>
        protected int Update(ITransactionManager transaction, CollectionType entityCollection)
        {
            int count = 0;

            foreach (EntityType entity in entityCollection)
            {
                if (this.Update(transaction, entity))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Deletes an entity collection, its deleted items included.
        /// </summary>
        protected int Delete(ITransactionManager transaction, CollectionType entityCollection)
        {
            int count = 0;

            foreach (EntityType entity in entityCollection)
            {
                if (this.Delete(transaction, entity))
                {
                    count++;
                }
            }

            foreach (EntityType entity in entityCollection.DeletedItems)
            {
                if (this.Delete(transaction, entity))
                {
                    count++;
                }
            }

            return count;
        }
    }
}
