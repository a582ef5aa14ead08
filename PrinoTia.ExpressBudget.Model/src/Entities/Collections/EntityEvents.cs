/*
 * Declares the handler type for a collection's Added event.
 */
namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
    public delegate void AddedEventHandler(object sender, AddedEventArgs e);
}
