/*
 * Wraps a standard command found by its guid and forwards every member to it, so a subclass
 * overrides only what it changes. The wrapped command is created on the first member access
 * through BaseCommand. It is then kept for the life of this object.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.Common
{
	public abstract class ExtendedStandardCommandBase : IStandardCommand
	{
		private IStandardCommand _baseCommand;
		private Guid _baseCommandGuid;

		protected IStandardCommand BaseCommand
		{
			get
			{
				if (_baseCommand == null)
				{
					// A failed creation is not stored. The next access tries again, and throws
					// again until the component can be created.
					_baseCommand = ComponentManager.Singleton.CreateInstance<IStandardCommand>(_baseCommandGuid);
					if (_baseCommand == null)
					{
						throw new InvalidOperationException("The base command is not available to extend");
					}
				}
				return _baseCommand;
			}
		}

		protected ExtendedStandardCommandBase(Guid extendedCommandGuid)
		{
			_baseCommandGuid = extendedCommandGuid;
			// Guid.Empty is rejected here, so a missing guid fails at construction rather than at
			// first use.
			if (_baseCommandGuid == Guid.Empty)
			{
				throw new InvalidOperationException("The base command is not available to extend");
			}
		}

		public virtual string[] CreateBatchArguments()
		{
			return BaseCommand.CreateBatchArguments();
		}

		public virtual void AddedToUI()
		{
			BaseCommand.AddedToUI();
		}

		public virtual string[] BatchCommand => BaseCommand.BatchCommand;
        public virtual Guid Category => BaseCommand.Category;
        public virtual string Description => BaseCommand.Description;
        public virtual bool Enabled => BaseCommand.Enabled;

        public virtual void ExecuteBatch(string[] arguments)
		{
			BaseCommand.ExecuteBatch(arguments);
		}

		public virtual bool IsVisible(bool bContextMenu)
		{
			return BaseCommand.IsVisible(bContextMenu);
		}

		public virtual Icon LargeIcon => BaseCommand.LargeIcon;
        public virtual string Name => BaseCommand.Name;

        public virtual void RemovedFromUI()
		{
			BaseCommand.RemovedFromUI();
		}

		public virtual Icon SmallIcon => BaseCommand.SmallIcon;
        public virtual string ToolTipText => BaseCommand.ToolTipText;
	}
}
