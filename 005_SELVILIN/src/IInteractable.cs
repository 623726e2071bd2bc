/*
 * Contract for objects that expose one awaitable interaction, returned as a Task.
 */
using System.Threading.Tasks;

public interface IInteractable
{
    public Task Interaction();
}
