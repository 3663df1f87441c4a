using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
	/// <exclude/>
	public class InputActionData : IInputActionData
	{
		#region Private Data

		private IInputAction	_action			= null;

		private IVisualElem		_elem			= null;

		/// <summary>
		/// -1 marks an event number that was never set; the constructor always overwrites it.
		/// </summary>
		private int             _eventNr        = -1;

		private int             _actionNr        = -1;

	    /// <summary>
	    /// Handed to IInputAction2.Load by the editor, so the action can resolve things in its own
	    /// project.
	    /// </summary>
	    private int				_owningProjectHandle	= -1;

        #endregion


		#region Construction

		/// <summary>
		/// Bundles one action with its element and its position as an action number within an event
		/// number, for one property-grid cell.
		/// </summary>
		public InputActionData(IInputAction action, IVisualElem elem, int owningProjectHandle, int eventNr, int actionNr)
		{
			_action			= action;
			_elem			= elem;
		    _owningProjectHandle = owningProjectHandle;
			_eventNr        = eventNr;
			_actionNr        = actionNr;
		}

		#endregion

		#region IInputActionData Members

		/// <summary>
		/// Gets/Sets the data (value) of the action
		/// </summary>
		public IInputAction InputAction
		{
			get { return _action; }
			set { _action = value; }
		}

		/// <summary>
		/// The VisualElem for the action's event
		/// </summary>
		public IVisualElem VisualElem
		{
			get { return _elem; }
			set { _elem = value; }
		}

		/// <summary>
		/// The event number in the event list of the visual element
		/// </summary>
		public int EventNr
		{
			get { return _eventNr; }
			set { _eventNr = value; }
		}

		/// <summary>
		/// The action number in the action list of the event
		/// </summary>
		public int ActionNr
		{
			get { return _actionNr; }
			set { _actionNr = value; }
		}

        internal int OwningProjectHandle
        {
            get { return _owningProjectHandle; }
        }
        #endregion
    }
}
