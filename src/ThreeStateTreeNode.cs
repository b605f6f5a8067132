using System.Windows.Forms;

namespace syteren
{
	/// <summary>
	/// Tree node with a three-state check. ThreeStateTreeView calls Toggle after the user checks
	/// the node: its children follow it, and its parent becomes Checked, Indeterminate or
	/// Unchecked as all, some or none of its children are checked.
	/// </summary>
	public class ThreeStateTreeNode : TreeNode
	{
		private CheckBoxState mState = CheckBoxState.Unchecked;

		public ThreeStateTreeNode(string text) : base(text)
		{
		}

		public CheckBoxState State
		{
			get { return this.mState; }
		}

		public new void Toggle()
		{
			SetState(this.Checked ? CheckBoxState.Checked : CheckBoxState.Unchecked);
			foreach (TreeNode node in this.Nodes)
			{
				SetChildren(node, this.mState);
			}
			UpdateParent(this.Parent as ThreeStateTreeNode);
		}

		/// <summary>
		/// Checks set from code reach the tree with an Unknown action, so they do not toggle again.
		/// </summary>
		private void SetState(CheckBoxState state)
		{
			this.mState = state;
			if (this.Checked != (state == CheckBoxState.Checked))
				this.Checked = (state == CheckBoxState.Checked);
		}

		private static void SetChildren(TreeNode node, CheckBoxState state)
		{
			ThreeStateTreeNode child = node as ThreeStateTreeNode;
			if (child != null)
				child.SetState(state);
			else
				node.Checked = (state == CheckBoxState.Checked);
			foreach (TreeNode n in node.Nodes)
				SetChildren(n, state);
		}

		private static void UpdateParent(ThreeStateTreeNode parent)
		{
			for (; parent != null; parent = parent.Parent as ThreeStateTreeNode)
			{
				int checkedCount = 0;
				int indeterminate = 0;
				foreach (TreeNode node in parent.Nodes)
				{
					ThreeStateTreeNode child = node as ThreeStateTreeNode;
					if (node.Checked)
						checkedCount++;
					else if (child != null && child.mState == CheckBoxState.Indeterminate)
						indeterminate++;
				}
				if (checkedCount == parent.Nodes.Count)
					parent.SetState(CheckBoxState.Checked);
				else if (checkedCount + indeterminate > 0)
					parent.SetState(CheckBoxState.Indeterminate);
				else
					parent.SetState(CheckBoxState.Unchecked);
			}
		}
	}
}
