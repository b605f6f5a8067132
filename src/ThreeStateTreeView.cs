using System;
namespace syteren
{
using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Three-state behavior applies only to nodes that are ThreeStateTreeNode; other nodes check
/// normally.
/// </summary>
public class ThreeStateTreeView : TreeView
{
    # region Class Variables
    /// <summary>
    /// Should TreeNodes use the three state checkbox functionality instead of the default TreeNode check-box behavior.
    /// </summary>
    private bool mUseThreeStateCheckBoxes = true;
    # endregion

    # region Constructor

    public ThreeStateTreeView()
    {
    }

    # endregion

    # region Class Properties

    /// <summary>
    /// Property, should TreeNodes use the three state checkbox style or the default checking behavior.
    /// </summary>
    [System.ComponentModel.Description("Flag. If true, use three state checkboxes, otherwise, use the default behavior of the TreeView and associated TreeNodes.")]
    [System.ComponentModel.TypeConverter(typeof(Boolean)), System.ComponentModel.Editor("System.Boolean", typeof(Boolean)), System.ComponentModel.Category("Three State TreeView")]
    [System.ComponentModel.DefaultValue(true)]
    public bool UseThreeStateCheckBoxes
    {
        get { return this.mUseThreeStateCheckBoxes; }
        // When false, every node uses the default TreeView check behavior.
        set { this.mUseThreeStateCheckBoxes = value; }
    }
    # endregion

    # region Overriden Methods

    /// <summary>
    /// Handle the after check event and call the ThreeStateTreeNode's
    /// toggle method.  This will sync-up the TreeNode and the TreeNode's children.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnAfterCheck(TreeViewEventArgs e)
    {
        // The base call raises AfterCheck, so subscribers run before the children are synced.
        base.OnAfterCheck(e);

        if (UseThreeStateCheckBoxes)
        {
            // Only user actions toggle. Checks set from code arrive with Unknown action, so
            // changes made inside Toggle do not re-enter it.
            switch (e.Action)
            {
                case TreeViewAction.ByKeyboard:
                case TreeViewAction.ByMouse:

                    if (e.Node is ThreeStateTreeNode)
                    {
                        ((ThreeStateTreeNode)e.Node).Toggle();
                    }
                    break;
            }
        }
    }

    # endregion

}

}
