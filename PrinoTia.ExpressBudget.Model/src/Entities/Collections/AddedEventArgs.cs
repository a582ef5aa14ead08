/*
 * Holds a single IEntity in an event-argument object whose Entity property can be read and
 * replaced.
 */
using PrinoTia.ExpressBudget.Model.Entities.Base;

namespace PrinoTia.ExpressBudget.Model.Entities.Collections {
	public class AddedEventArgs {

		private IEntity entity;

		public AddedEventArgs(IEntity entity) {
			this.entity = entity;
		}

		public IEntity Entity {
			get {
				return entity;
			}

			set {
				// Reassigning the same reference returns early without writing the field.
				if (entity == value) {
					return;
				}
				entity = value;
			}
		}

	}

}
