/// <summary>
/// Lets an item be chained in a doubly linked list through settable previous and next references.
/// </summary>
public interface IEZLinkedListItem<T>
{
	T prev{ get; set; }
	T next{ get; set; }
}
