using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
    /// <summary>
    /// Provides methods to compare two entities based on a given property name.
    /// </summary>
    /// <typeparam name="T">The type of the entities to compare.</typeparam>
    public class EntityComparer<T> : IComparer<T>
    {
        private string propertyToCompare = string.Empty;
        /// <summary>
        /// Defaults to Ascending, the enum's zero value, when the one-argument constructor is used.
        /// </summary>
        private ListSortDirection direction;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityComparer&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public EntityComparer(string propertyName)
        {
            propertyToCompare = propertyName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityComparer&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="sortDirection">The sort direction.</param>
        public EntityComparer(string propertyName, ListSortDirection sortDirection)
        {
            propertyToCompare = propertyName;
            direction = sortDirection;
        }

        #region IComparer<T> Members

        /// <summary>
        /// Compares two objects and returns a value indicating whether one is less than, equal to, or greater than
        /// the other.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>
        /// Value Condition Less than zero x is less than y. Zero x equals y. Greater than zero x is greater than
        /// y.
        /// </returns>
        public int Compare(T x, T y)
        {
            // Looks the property up by name on each item's runtime type; an unknown name makes
            // GetProperty return null and the next call throws.
            Object objForCompX = x.GetType().GetProperty(propertyToCompare).GetValue(x, null);
            Object objForCompY = y.GetType().GetProperty(propertyToCompare).GetValue(y, null);

            // Nulls always sort first, whatever the direction.
            if (objForCompX != null && objForCompY == null) return 1;
            if (objForCompX == null && objForCompY != null) return -1;
            if (objForCompX == null && objForCompY == null) return 0;

            // Values must implement IComparable, or the cast throws. Descending order comes from
            // swapping the operands rather than negating the result.
            if (direction == ListSortDirection.Ascending)
                return ((IComparable)objForCompX).CompareTo(objForCompY);
            return ((IComparable)objForCompY).CompareTo(objForCompX);
        }

        #endregion
    }
}
