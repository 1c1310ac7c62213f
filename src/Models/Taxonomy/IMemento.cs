/*
 * Contract for a saved snapshot of an object's state, used for undo. Each snapshot has an id, the
 * action that produced it, the type of its originator, and named values that are read and written
 * by string key.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public interface IMemento
    {
        /// <summary>
        /// Gets a unique id for this memento.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets or sets the undo action of the state.
        /// </summary>
        string Action { get; set; }

        /// <summary>
        /// Gets a reference to the Originator (Persistable)
        /// that created this memento.
        /// </summary>
        Type Originator { get; }

        /// <summary>
        /// Gets a particular piece of data saved to this
        /// memento.
        /// </summary>
        /// <param name="key">The key of the data to retrieve.</param>
        /// <returns>The data requested.</returns>
		object this[string key] { get; set; }
    }
}
