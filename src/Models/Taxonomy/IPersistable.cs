/*
 * Lets an object save its state to a memento and restore it.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public interface IPersistable
    {
        IMemento SaveState(string action);
        void SaveState(IMemento memento);
        void RestoreState(IMemento state);
    }
}
