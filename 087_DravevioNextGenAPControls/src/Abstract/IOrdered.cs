namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    /// An element with a place in an order, such as a block's execution order or a state's number.
    /// </summary>
    public interface IOrdered
    {
        int Order { get; set; }
    }

    /// <summary>
    /// An element that a click on the host does not select, such as a delete button.
    /// </summary>
    public interface INonSelectable
    {
    }
}
