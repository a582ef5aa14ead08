/*
 * Generic data-access contract that ties an entity type to its EntityList collection, with each
 * operation offered both with and without an ITransactionManager. CategoryBase.PerformEndEdit
 * calls DeepSave when deep is true and Save otherwise.
 */
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.Model.Providers
{
    public interface IEntityProvider<EntityType, CollectionType> where EntityType : IEntity where CollectionType : EntityList<EntityType>			
    {
        #region Properties
        string ConnectionString { get; set; }
        #endregion

        #region Methods

        bool DeepSave(ITransactionManager transaction, EntityType entity);

        bool DeepSave(EntityType entity);

        bool DeepSave(ITransactionManager transaction, CollectionType entityCollection);

        bool DeepSave(CollectionType entityCollection);

        bool DeleteAll();

        bool DeleteAll(ITransactionManager transaction);

        CollectionType GetAll(ITransactionManager transaction);

        CollectionType GetAll();

        /// <summary>
        /// The key is passed as object, and CategoryBase.PrimaryKey converts it with
        /// Convert.ToInt32.
        /// </summary>
        EntityType GetByPrimaryKey(object primaryKey);

        EntityType GetByPrimaryKey(ITransactionManager transaction, object primaryKey);

        void Save(ITransactionManager transaction, EntityType entity);

        void Save(EntityType entity);

        void Save(ITransactionManager transaction, CollectionType entityCollection);

        void Save(CollectionType entityCollection);
        #endregion
    }
}
