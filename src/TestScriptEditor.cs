/*
 * Hosts a test script as a tree of action nodes and lets the user edit it, load and save it as
 * XML, record new steps from a live window and play the steps back. Loading builds ActionNode,
 * TrueNode, FalseNode and LoopNode children from Action, True, False and Loop elements, and saving
 * writes the same shape back, keeping the root's ElementFile attribute that names the element map
 * held in uiElements. Recording runs on a worker thread: UI Automation callbacks turn focus,
 * invoke, selection, text and property changes into ActionNodes and post them with BeginInvoke to
 * the UI thread, where they are inserted before a marker node chosen when recording began.
 * Playback needs GetReadyToExecute before StartExecuting; a worker thread then walks the chosen
 * nodes, drives the target window through UIElement and writes each step's outcome to a TestResult
 * report. Both modes disable the tree while they run and raise RecorderStopped or
 * ExecutionCompleted when they finish.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Windows.Automation;
using System.Windows.Automation.Text;

namespace OBVANIA.Net.Tester
{
	/// <summary>
	/// A user control whose only direct child is the tree; the ActionEditor floats over the tree
	/// just below the selected node. The three public events are raised through private events of
	/// the same meaning, which worker threads post to the UI thread with BeginInvoke.
	/// </summary>
	public class TestScriptEditor : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Raised on the UI thread once the recording handlers are registered, and also when
		/// registration throws, so listeners get a start before the matching stop in both cases.
		/// </summary>
		public event EventHandler RecorderStarted;
		/// <summary>
		/// Raised after UnSubscribeEvents has removed the handlers, re-enabled the tree and saved
		/// the element map.
		/// </summary>
		public event EventHandler RecorderStopped;
		/// <summary>
		/// Raised after a playback run has saved its report, and only when this control has a
		/// window handle to post to.
		/// </summary>
		public event EventHandler ExecutionCompleted;

		//temporary fix for un documented feture not being cougth by playback engine
		public class RunTimeProperties{
			/// <summary>
			/// Pairs a window's ID in the element map with the UI Automation runtime ID it had when
			/// seen. OnWindowClose needs this because a closed window can no longer be queried, so
			/// its runtime ID is the only way back to its map ID.
			/// </summary>
			private int windowid;
			private int[] runtimeids;
			public int WindowID		{ get {return windowid;}set{windowid=value;} }
			public int[] RunTimeID	{ get {return runtimeids;}set{runtimeids=value;} }
		}
		/// <summary>
		/// Properties watched by OnPropertyChange across the recorded window's subtree; each branch
		/// there reacts to one or more of these, so a property dropped from this list stops being
		/// recorded.
		/// </summary>
		AutomationProperty[] propertiesToHandle = new AutomationProperty[]
		{
			WindowPattern.WindowVisualStateProperty,
			AutomationElement.BoundingRectangleProperty,
            TogglePattern.ToggleStateProperty,
			ExpandCollapsePattern.ExpandCollapseStateProperty,
			ValuePattern.ValueProperty,
			ScrollPattern.VerticalScrollPercentProperty,
			ScrollPattern.HorizontalScrollPercentProperty,
			RangeValuePattern.ValueProperty
		};
		/// <summary>
		/// The script tree: node 0 is the script root, whose children are ActionNodes; check
		/// actions hold a TrueNode and a FalseNode, Loop actions hold one LoopNode, and each of
		/// those holds more ActionNodes.
		/// </summary>
		private TreeView		treeView;//use to manipulate the events
		/// <summary>
		/// Must be assigned before LoadFile, which hands it to the tree and the action editor; a
		/// nested RunScript editor borrows this same list.
		/// </summary>
		public ImageList		IconList;
		/// <summary>
		/// Worker thread for whichever of recording or playback started last; both reuse this
		/// field.
		/// </summary>
		private System.Threading.Thread		eventRecorder;
		/// <summary>
		/// Posted to the UI thread by the automation callbacks with a finished ActionNode, ending
		/// in AddEvent.
		/// </summary>
		private delegate void	EventDelegate(ActionNode treeNode);
		private EventDelegate	eventDelegate;
		/// <summary>
		/// Posted to the UI thread to end recording through UnSubscribeEvents, either when
		/// registration fails or when the recorded window closes.
		/// </summary>
		private delegate void	StopRecDelegate();
		private StopRecDelegate	stopRecDelegate;
		/// <summary>
		/// Element map loaded from the GUI map file named by the script; it turns live automation
		/// elements into window and element IDs and back again.
		/// </summary>
		private		UIElements			uiElements;
		/// <summary>
		/// Report of the current playback run, created on the playback thread and saved by
		/// StopExecuting.
		/// </summary>
		private TestResult		testResult;
		/// <summary>
		/// Name of the most recent report, set at the start of each playback run.
		/// </summary>
		public string			TestResultName;
		/// <summary>
		/// Modes accepted by GetReadyToExecute; there is no mode 2.
		/// </summary>
		const int				EXECUTEFROMTOP=0;
		const int				EXECUTEFROMCURRENT=1;
		const int				EXECUTECURRENT=3;
		private delegate void	StopExecDelegate();
		private StopExecDelegate	stopExecDelegate;
		/// <summary>
		/// Milliseconds the playback thread sleeps after each reported step, 500 by default.
		/// </summary>
		public int DelayPeriod=500;
		/// <summary>
		/// UpdateTreeToRec and UpdateTreeToExec share this shape; they are posted so the tree is
		/// only touched on the UI thread.
		/// </summary>
		private delegate void	TreeEventDelegate();
		private TreeEventDelegate	treeEventDelegate;
		private TreeEventDelegate	executeEventDelegate;
		/// <summary>
		/// Marker node during recording: AddEvent inserts each recorded step at its index, so steps
		/// line up in order just before it. It is either the sibling after the selected action or a
		/// DummyNode added for the purpose.
		/// </summary>
		System.Windows.Forms.TreeNode NodeAfterSelectedNode;
		/// <summary>
		/// Private counterparts of the public events, wired in the constructor to the forwarding
		/// methods so they can be passed to BeginInvoke along with a sender and arguments.
		/// </summary>
		private event	EventHandler onRecorderStarted;	
		private event	EventHandler onRecorderStopped;	
		private event	EventHandler onExecutionCompleted;	
		/// <summary>
		/// Automation element of the window being recorded or played back, taken from the handle
		/// passed in.
		/// </summary>
		AutomationElement			rootElement;
		/// <summary>
		/// Desktop root, the stopping point when IsElementUnderAUT climbs an element's ancestors.
		/// </summary>
		AutomationElement			desktopElement;
		/// <summary>
		/// Handler delegates kept in fields so the same instances are registered;
		/// windowCloseHandler is added per opened window and targetCloseHandler only for the root
		/// window.
		/// </summary>
		AutomationFocusChangedEventHandler	focusEventHandler;
		AutomationEventHandler				automationEventHandler;
		AutomationEventHandler				windowCloseHandler;
		AutomationEventHandler				targetCloseHandler;
		AutomationPropertyChangedEventHandler	propertyChangeHandler;
		/// <summary>
		/// Wrapper of the root window during playback; ElementID 1 refers to it directly and other
		/// elements are searched for beneath it.
		/// </summary>
		UIElement AUTUIElement;
		/// <summary>
		/// Holds the result of the most recent BeginInvoke; nothing here waits on it.
		/// </summary>
		IAsyncResult asyncResult;
		/// <summary>
		/// RunTimeProperties entries, at most one per window ID, filled by
		/// UpdateRunTimePropertiesCollection.
		/// </summary>
		ArrayList RunTimePropertiesCollection = new ArrayList();
		/// <summary>
		/// Last step passed to AddEvent, compared with the next one so a repeat that isEquals
		/// reports as equal is dropped.
		/// </summary>
		ActionNode			prevActionNode = new ActionNode();
		/// <summary>
		/// Menu step waiting to be posted: focus on a menu item only prepares it, and it is posted
		/// when focus leaves the menus or another event arrives.
		/// </summary>
		ActionNode			lastSelectedMenu;
		/// <summary>
		/// SetText step for a document waiting to be posted; it is replaced on each text change, so
		/// a run of typing ends up as one step.
		/// </summary>
		ActionNode          lastSetText;
		/// <summary>
		/// Flag used to record only every other checkbox property event; it starts true, so the
		/// first such event is skipped.
		/// </summary>
		bool				prvIsCheckBoxEvent =true;
		/// <summary>
		/// The same alternation for combobox value changes; the first one is skipped.
		/// </summary>
		bool				prvIsComboBoxSelEvent =true;
		/// <summary>
		/// Document whose text change produced lastSetText; an automation event from any other
		/// element posts that pending step.
		/// </summary>
		AutomationElement   prevRichTextElement;
		/// <summary>
		/// Floating editor for the selected ActionNode; its ActionUpdated event feeds edits back
		/// through the ActionUpdated method below.
		/// </summary>
		ActionEditor		actionEditor;
		/// <summary>
		/// Script name passed to the test suite manager to find the script file; set by LoadFile
		/// and SaveFile.
		/// </summary>
		public string TestScriptName=string.Empty;
		/// <summary>
		/// Must be set before LoadFile, SaveFile or playback; it maps script and GUI map names to
		/// files and creates reports.
		/// </summary>
		public TestSuiteManager testsuitemanager;
		/// <summary>
		/// Handle of the window under playback, kept so a RunScript step can start a nested run on
		/// the same window.
		/// </summary>
		IntPtr WindowHandle=IntPtr.Zero;
		/// <summary>
		/// When false, AddEvent discards recorded steps while the automation handlers keep running.
		/// </summary>
		public bool LogEvent=true;
		/// <summary>
		/// Backing field for ShowActionEditor.
		/// </summary>
		bool showactioneditor=true;
		/// <summary>
		/// Set by GetReadyToExecute and read by EventExecuteThread: ParentNode is the node whose
		/// children are walked, CurrentNode is where the walk starts or the single action to run.
		/// </summary>
		TreeNode ParentNode;
		TreeNode CurrentNode;
		private System.ComponentModel.IContainer components;

		
		/// <summary>
		/// Picks what playback will run from the tree's selection and returns false when the mode
		/// does not apply, leaving the earlier choice in place. It must run before StartExecuting,
		/// because EventExecuteThread reads ParentNode and CurrentNode without checking them. From
		/// top uses the script root for both; from current uses the selected action's parent and
		/// the action, or a selected container for both; current alone needs an action.
		/// </summary>
		public bool GetReadyToExecute(int ExecutionType)
		{
			// Equal ParentNode and CurrentNode on a non-action node make EventExecuteThread run
			// every child of that node.
			if(ExecutionType == EXECUTEFROMTOP){
				ParentNode = treeView.Nodes[0];
				CurrentNode = ParentNode;
				return true;
			} else if (ExecutionType == EXECUTEFROMCURRENT){
				// Example: with actions A, B and C under the root and B selected, ParentNode is
				// the root and CurrentNode is B, so playback runs B then C. A selected True, False
				// or Loop node is handled like the top, and all its children run.
				if (treeView.SelectedNode.GetType()==typeof(ActionNode)){
					ParentNode = treeView.SelectedNode.Parent;
				} else {
					ParentNode = treeView.SelectedNode;
				}
				CurrentNode =treeView.SelectedNode;
				return true;
			} else if (ExecutionType == EXECUTECURRENT){
				// Only an action can run on its own; ParentNode equal to CurrentNode on an action
				// makes EventExecuteThread run just that action, with any branch or loop body
				// beneath it.
				if (treeView.SelectedNode.GetType()==typeof(ActionNode)){
					ParentNode = treeView.SelectedNode;
					CurrentNode = ParentNode;
					return true;
				}
			}
			// Reached for mode 3 on a non-action node, or for any unknown mode value.
			return false;
        }
        /// <summary>
        /// Turning it off hides the editor at once; turning it on shows it for the current
        /// selection, which showActionEditor ignores unless that is an ActionNode.
        /// treeView_AfterSelect reads the flag, so while it is off a new selection neither moves
        /// nor shows the editor.
        /// </summary>
        public bool ShowActionEditor
        {
            get { return showactioneditor; }
            set
            {
                if (value == false)
                {
                    actionEditor.Hide();
                }
                else
                {
                    showActionEditor(treeView.SelectedNode);
                }
                showactioneditor = value;
            }
        }

		/// <summary>
		/// Report file of the most recent run; only meaningful once a playback run has created
		/// testResult.
		/// </summary>
		public string TestReportFile
		{
			get { return testResult.FileName; }
		}
		/// <summary>
		/// Moves the selected action one place up among its siblings by inserting a clone and
		/// removing the original; the clone becomes the selection. Container nodes and the first
		/// sibling are left where they are.
		/// </summary>
		public void NodeMoveUp()
		{
			if (treeView.SelectedNode.GetType()!=typeof(ActionNode))
				return;
			ActionNode act1 =(ActionNode) treeView.SelectedNode;
			// Example: for an action at index 3, the clone goes in at 2, the original slides to 4
			// and is removed, leaving the clone at 2.
			int	index = act1.Index - 1;
			if (treeView.SelectedNode == act1.Parent.Nodes[0])
				return;
			ActionNode act2 =(ActionNode) act1.Clone();
			act1.Parent.Nodes.Insert(index,act2);
			act1.Remove();
			treeView.SelectedNode = act2;
		}
		/// <summary>
		/// Moves the selected action one place down in the same way; the last sibling and
		/// non-action nodes are left alone.
		/// </summary>
		public void NodeMoveDown()
		{
			if (treeView.SelectedNode.GetType()!=typeof(ActionNode))
				return;
			ActionNode act1 =(ActionNode) treeView.SelectedNode;
			// Plus 2 because the clone is inserted while the original is still in place. Example:
			// with four siblings and the action at index 1, the clone goes in at 3, then removing
			// index 1 shifts it to 2.
			int	index = act1.Index + 2;
			if (treeView.SelectedNode == act1.Parent.Nodes[act1.Parent.Nodes.Count-1])
				return;
			ActionNode act2 =(ActionNode) act1.Clone();
			act1.Parent.Nodes.Insert(index,act2);
			act1.Remove();
			treeView.SelectedNode = act2;
		}

		/// <summary>
		/// Deletes the selected action along with its children; a selected container node is left
		/// untouched.
		/// </summary>
		public void NodeRemove()
		{
			if (treeView.SelectedNode.GetType()!=typeof(ActionNode))
				return;
			ActionNode act1 =(ActionNode) treeView.SelectedNode;
			// The selection moves to a neighbour, else the parent, as the Windows control does.
			TreeNode next = act1.NextNode ?? act1.PrevNode ?? act1.Parent;
			act1.Remove();
			treeView.SelectedNode = next;
		}
		/// <summary>
		/// Adds a new Delay step of 0 milliseconds, either as the last child of a selected
		/// container or just before a selected action. The new node becomes the selection, which
		/// also opens it in the action editor.
		/// </summary>
		public void NodeInsert()
		{
			// ElementID and WindowID of 0 mean no target element, the same form used by Delay,
			// Loop and the other element-less steps.
			ActionNode act1 = new ActionNode(0,0,"Delay","0");
			FormatActionNode(act1);
			if (treeView.SelectedNode.GetType()!=typeof(ActionNode)){//not action node
				treeView.SelectedNode.Nodes.Add(act1);
			}
			else{ //action node
				// Inserting at the selected node's own index places the new step before it.
				treeView.SelectedNode.Parent.Nodes.Insert(treeView.SelectedNode.Index ,act1);
			}
			treeView.SelectedNode = act1;
		}

		/// <summary>
		/// Builds the tree and the action editor in code, then wires the delegates that worker
		/// threads post back to the UI thread. IconList, testsuitemanager and a loaded script are
		/// still needed before the control is useful.
		/// </summary>
		public TestScriptEditor()
		{
			InitializeComponent();
			treeView = new TreeView();
			treeView.ShowRootLines=true;
			treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			treeView.FullRowSelect=true;
			// Keeps the selection highlighted while focus is elsewhere, which matters because the
			// editor is placed by the selected node's bounds.
			treeView.HideSelection=false;
			treeView.AfterSelect+=new TreeViewEventHandler(treeView_AfterSelect);
			treeView.AllowDrop=true;
			treeView.ItemDrag+=new ItemDragEventHandler(treeView_ItemDrag);
			treeView.DragEnter+=new DragEventHandler(treeView_DragEnter);
			treeView.DragDrop+=new DragEventHandler(treeView_DragDrop);

			this.Controls.Add(treeView);
			actionEditor = new ActionEditor();
			// Parenting the editor to the tree makes its Top and Left tree coordinates, which
			// showActionEditor sets from node bounds.
			actionEditor.Parent = treeView;		
			actionEditor.ActionUpdated+=new OBVANIA.Net.Tester.ActionEditor.ActionEditorEventHandler(ActionUpdated);


			//for interobject communication
			eventDelegate = new EventDelegate(AddEvent);
			// Each delegate lets code on the recording or playback thread run a method on the UI
			// thread through BeginInvoke.
			stopRecDelegate = new StopRecDelegate(UnSubscribeEvents);
			stopExecDelegate = new StopExecDelegate(StopExec);
			treeEventDelegate = new TreeEventDelegate(UpdateTreeToRec);
			executeEventDelegate = new TreeEventDelegate(UpdateTreeToExec);
			//editor events
			onRecorderStarted += new EventHandler(OnRecorderStarted);			
			onRecorderStopped += new EventHandler(OnRecorderStopped);			
			onExecutionCompleted += new EventHandler(OnExecutionCompleted);			
		}

		/// <summary>
		/// Moves a dragged action: dropped on an action it lands right after it; dropped on the
		/// script root or on a True, False or Loop node it becomes that node's last child. Only
		/// ActionNode data is accepted, so dragging a container node changes nothing.
		/// </summary>
		private void treeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			
			// Check that the data being drug is of a type that
			// we support.
			if (e.Data.GetDataPresent(typeof(ActionNode))){
				// Convert the location of the drop to a point in 
				// the TreeView.  This is needed to find the Node
				// being dropped on.
				Point		dropPoint = treeView.PointToClient(new Point(e.X, e.Y));
				ActionNode	actionNode;
				TreeNode		tempNode;
			
				// Find the node being dropped on.
				TreeNode dropNode = treeView.GetNodeAt(dropPoint);
				
				// Dropping on empty space below the nodes finds no node and is ignored.
				if (dropNode == null)//if not action node
					return;
				
				// Pull the Action Node that was passed to us.
				actionNode = (ActionNode)e.Data.GetData(typeof(ActionNode).ToString());

				// A node cannot be dropped onto itself or anywhere inside its own True, False or
				// Loop node.
				for (TreeNode owner = dropNode; owner != null; owner = owner.Parent)
					if (owner == actionNode)
						return;

				//insert the action into new position
				tempNode = (ActionNode) actionNode.Clone();
                // The clone is inserted before the original is removed, so dropNode.Index is still
                // the position it had when the drop happened.
                if (dropNode.GetType() != typeof(ActionNode))//not action node | insert as child
                    dropNode.Nodes.Add(tempNode);
                else//insert after
                {
                    dropNode.Parent.Nodes.Insert(dropNode.Index + 1, tempNode);
                }
				// The new parent is expanded so the moved step stays visible.
				tempNode.Parent.Expand();				

                //remeove the action from original position
				actionNode.Remove();
			}
		}

		/// <summary>
		/// Always allows a move; the check for an ActionNode is left to treeView_DragDrop.
		/// </summary>
		private void treeView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}

		/// <summary>
		/// Starts the drag with the dragged TreeNode itself as the data, which treeView_DragDrop
		/// reads back under its type name.
		/// </summary>
		private void treeView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// Set the drag node and initiate the DragDrop
			this.DoDragDrop(e.Item, DragDropEffects.Move);
		}

		/// <summary>
		/// Shows the editor under a newly selected action and hides it for any other node, unless
		/// ShowActionEditor is off.
		/// </summary>
		private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (!ShowActionEditor)
				return;
			if (e.Node.GetType()==typeof(ActionNode)){// action node
				showActionEditor(e.Node);
			}
			else
				actionEditor.Hide();
		}

		/// <summary>
		/// Places the editor just below the node and refreshes it with the node's data; null and
		/// non-action nodes are ignored.
		/// </summary>
		private void showActionEditor(TreeNode treenode)
		{
			if (treenode == null)
				return;
			if (treenode.GetType()!=typeof(ActionNode))
				return;
			actionEditor.Hide();
			Rectangle rect = treenode.Bounds;
			// A node scrolled above the visible area has a negative Top, so the editor is placed
			// one row down from the top instead. Example: a node 16 pixels high at Top -40 puts
			// the editor at 16.
			if (rect.Top<0)
				actionEditor.Top = treenode.Bounds.Height;
			else
				actionEditor.Top = treenode.Bounds.Top + treenode.Bounds.Height;
			actionEditor.Left = treenode.Bounds.Left;
			// Handed over each time because LoadFile replaces uiElements with the map of the newly
			// loaded script.
			actionEditor.uiElements = uiElements;
			actionEditor.UpdateActionEditor((ActionNode)treenode);
			actionEditor.Show();
		}
		/// <summary>
		/// Copies an edit from the action editor into the selected node, taking that to be the node
		/// the editor was opened for, then reshapes the node's children to suit the new operation.
		/// </summary>
		private void ActionUpdated(ActionNode UpdatedActionNode)
		{
			// Formatted before copying so the Text and image taken from it below already describe
			// the edited operation and element.
			FormatActionNode(UpdatedActionNode);
			((ActionNode)treeView.SelectedNode).WindowID = UpdatedActionNode.WindowID;
			((ActionNode)treeView.SelectedNode).ElementID = UpdatedActionNode.ElementID;
			((ActionNode)treeView.SelectedNode).Operation = UpdatedActionNode.Operation;
			((ActionNode)treeView.SelectedNode).Value = UpdatedActionNode.Value;
			treeView.SelectedNode.Text = UpdatedActionNode.Text;
			treeView.SelectedNode.ImageIndex = UpdatedActionNode.ImageIndex;
			treeView.SelectedNode.SelectedImageIndex = UpdatedActionNode.ImageIndex;
			
			
			// Check operations need True and False children and Loop needs a LoopNode; every other
			// operation keeps no children.
			if (IsCheckOperation(UpdatedActionNode.Operation) || (UpdatedActionNode.Operation=="Loop")){
				if (UpdatedActionNode.Operation=="Loop"){
					if (treeView.SelectedNode.Nodes.Count>0){
						// A Loop that already has a LoopNode keeps it and the steps inside; any
						// other children, such as branches left from a check, are cleared first.
						if (treeView.SelectedNode.Nodes[0].GetType()==typeof(LoopNode))
							return;
						treeView.SelectedNode.Nodes.Clear();
					}
					InsertLoopNode((ActionNode)treeView.SelectedNode);
					treeView.SelectedNode.Expand();
				}
				else{											
					if (treeView.SelectedNode.Nodes.Count>0){
						// Switching between two check operations keeps the existing branches and
						// their steps, since the first child is already a TrueNode.
						if (treeView.SelectedNode.Nodes[0].GetType()==typeof(TrueNode))
							return;
						treeView.SelectedNode.Nodes.Clear();
					}
					InsertTrueFalseNodes((ActionNode)treeView.SelectedNode);
					treeView.SelectedNode.Expand();
				}
			}
			else{
				// Changing to a plain operation discards any branch or loop body together with the
				// steps in it.
				if (treeView.SelectedNode.Nodes.Count>0)
					treeView.SelectedNode.Nodes.Clear();
			}
		}

		/// <summary>
		/// True when the operation is one of the editor's CheckActions; these operations get True
		/// and False branches, are saved with them and choose a branch in playback.
		/// </summary>
		private bool IsCheckOperation(string Operation)
		{
			foreach(string action in actionEditor.CheckActions){
				if (Operation == action)
					return true;
			}
			return false;
		}


		/// <summary>
		/// Loads the named script and shows it: the XML is read through the test suite manager, its
		/// ElementFile attribute chooses the element map, and each Action element becomes an
		/// ActionNode under a new script root. Requires testsuitemanager and IconList to be set
		/// first.
		/// </summary>
		public void LoadFile(string name)
		{
			TestScriptName = name;
			XmlDocument dom = new XmlDocument();
			// A null XmlResolver stops the loader from fetching any external DTD or entity the
			// file names.
			dom.XmlResolver = null;
			dom.Load(testsuitemanager.ReturnTestScriptFileName(TestScriptName));
			treeView.ImageList=IconList;
			actionEditor.IconList = IconList;
			treeView.Nodes.Clear();
			// The map is loaded before any node is built because FormatActionNode reads it to give
			// each node its text and icon. A root element without ElementFile throws here.
			uiElements		= new UIElements(testsuitemanager.ReturnGUIMapFileName(dom.DocumentElement.Attributes.GetNamedItem("ElementFile").Value));
			treeView.Nodes.Add(new TestSuiteExplorer.TestScriptNode(TestScriptName));
			AddNode(dom.DocumentElement,treeView.Nodes[0]);			
			treeView.Nodes[0].ExpandAll();
			// Selecting the root hides the action editor through treeView_AfterSelect.
			treeView.SelectedNode = treeView.Nodes[0];
		}

		/// <summary>
		/// Writes the tree back to the script file for the given name. The existing file is loaded
		/// first only to keep its ElementFile value, so the file must already exist.
		/// </summary>
		public void SaveFile(string name)
		{
			TestScriptName = name;
			XmlDocument dom = new XmlDocument();
			dom.XmlResolver = null;
			string FileName = testsuitemanager.ReturnTestScriptFileName(TestScriptName);
			dom.Load(FileName);
			string elementfilename = dom.DocumentElement.Attributes.GetNamedItem("ElementFile").Value;
			// RemoveAll drops attributes as well as children, which is why ElementFile is set
			// again on the next line.
			dom.DocumentElement.RemoveAll();
			dom.DocumentElement.SetAttribute("ElementFile",elementfilename);
			WriteToFile(dom,dom.DocumentElement,treeView.Nodes[0]);
			dom.Save(FileName);
		}

		/// <summary>
		/// Appends one Action element per ActionNode child of treeNode, with window ID, element ID,
		/// operation and value as attributes, then writes its branches or loop body inside it.
		/// Other node kinds, such as a recording marker, are not written. The resulting shape is an
		/// Action element holding True and False elements, or one Loop element, each holding more
		/// Action elements.
		/// </summary>
		private void WriteToFile(XmlDocument dom, XmlNode inXmlNode, TreeNode treeNode)
		{
			foreach(TreeNode node in treeNode.Nodes){			
				if (node.GetType()==typeof(ActionNode)){
					XmlElement xmlNode = dom.CreateElement("Action");
					xmlNode.SetAttribute("UIWindowID",((ActionNode)node).WindowID.ToString());
					xmlNode.SetAttribute("UIElementID",((ActionNode)node).ElementID.ToString());
					xmlNode.SetAttribute("Operation",((ActionNode)node).Operation);
					xmlNode.SetAttribute("Value",((ActionNode)node).Value);
					inXmlNode.AppendChild(xmlNode);	
					string operation =((ActionNode)node).Operation;
					// Check operations save their TrueNode and FalseNode children, Loop saves its
					// LoopNode, and other operations save no children.
					if (IsCheckOperation(operation))
						WriteCheckOperationToFile(dom, xmlNode, node);
					if (operation == "Loop")
						WriteLoopOperationToFile(dom, xmlNode, node);
				}
			}		
		}	

		/// <summary>
		/// Writes each LoopNode child as a Loop element with its actions inside.
		/// </summary>
		private void WriteLoopOperationToFile(XmlDocument dom, XmlNode inXmlNode, TreeNode treeNode)
		{
			XmlElement xmlNode;
			foreach(TreeNode node in treeNode.Nodes){			
				if (node.GetType()==typeof(LoopNode)){
					xmlNode = dom.CreateElement("Loop");
					inXmlNode.AppendChild(xmlNode);	
					WriteToFile(dom, xmlNode, node);
				}
			}
		}

		/// <summary>
		/// Writes the branches of a check action: a TrueNode becomes True, any other child becomes
		/// False, and the steps of each go inside it.
		/// </summary>
		private void WriteCheckOperationToFile(XmlDocument dom, XmlNode inXmlNode, TreeNode treeNode)
		{
			XmlElement xmlNode;
			foreach(TreeNode node in treeNode.Nodes){			
				if (node.GetType()==typeof(TrueNode)){
					xmlNode = dom.CreateElement("True");
					inXmlNode.AppendChild(xmlNode);	
				}
				else{
					xmlNode = dom.CreateElement("False");
					inXmlNode.AppendChild(xmlNode);						
				}
				WriteToFile(dom, xmlNode, node);						
			}
		}


		/// <summary>
		/// Builds tree nodes from the Action children of an XML element, reaching True, False and
		/// Loop bodies through AddCheckNode and AddLoopNode. The recursive call on an Action meets
		/// only True, False or Loop children, so it adds nothing; the branch and loop helpers then
		/// load them.
		/// </summary>
		private void AddNode(XmlNode inXmlNode, TreeNode treeNode)
		{
			if (inXmlNode.HasChildNodes) {
				XmlNode	xmlNode;
				TreeNode tempNode;
				XmlNodeList nodeList;
				nodeList = inXmlNode.ChildNodes;


				for(int i = 0 ; i <= nodeList.Count-1 ; i++) {
					xmlNode = inXmlNode.ChildNodes[i];
					if (xmlNode.Name == "Action"){
						treeNode.Nodes.Add(CreateActionNode(xmlNode));
						// Takes the node just added by position, which relies on the i-th XML
						// child and the i-th tree child lining up, as they do when every child is
						// an Action.
						tempNode = treeNode.Nodes[i];
						AddNode(xmlNode,tempNode);
						string operation = xmlNode.Attributes.GetNamedItem("Operation").Value;
						// Branches are read only for check operations and a body only for Loop,
						// matching what WriteToFile saves.
						if (IsCheckOperation(operation))
							AddCheckNode(xmlNode, tempNode);
						if (operation=="Loop")
							AddLoopNode(xmlNode, tempNode);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the LoopNode of a Loop action from its Loop element and loads the actions
		/// inside it.
		/// </summary>
		private void AddLoopNode(XmlNode inXmlNode, TreeNode treeNode)
		{
			if (inXmlNode.HasChildNodes) {
				XmlNode	xmlNode;
				TreeNode tempNode;
				XmlNodeList nodeList;
				nodeList = inXmlNode.ChildNodes;

				for(int i = 0 ; i <= nodeList.Count-1 ; i++) {
					xmlNode = inXmlNode.ChildNodes[i];
					if (xmlNode.Name=="Loop")
						treeNode.Nodes.Add(new LoopNode());
					{
						tempNode = treeNode.Nodes[i];
						AddNode(xmlNode,tempNode);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the branches of a check action: a True element becomes a TrueNode, any other
		/// element a FalseNode, and each gets its actions through AddNode.
		/// </summary>
		private void AddCheckNode(XmlNode inXmlNode, TreeNode treeNode)
		{
			if (inXmlNode.HasChildNodes) {
				XmlNode	xmlNode;
				TreeNode tempNode;
				XmlNodeList nodeList;
				nodeList = inXmlNode.ChildNodes;

				for(int i = 0 ; i <= nodeList.Count-1 ; i++) {
					xmlNode = inXmlNode.ChildNodes[i];
					if (xmlNode.Name=="True")
						treeNode.Nodes.Add(new TrueNode());
					else
						treeNode.Nodes.Add(new FalseNode());
					tempNode = treeNode.Nodes[i];
					AddNode(xmlNode,tempNode);
				}
			}
		}

		/// <summary>
		/// Builds an ActionNode from an Action element and gives it its display text and icon.
		/// </summary>
		private ActionNode CreateActionNode(XmlNode xmlnode)
		{
			ActionNode actionNode = new ActionNode(xmlnode);
			FormatActionNode(actionNode);
			return actionNode;
		}

		/// <summary>
		/// Gives a Loop action its single empty body.
		/// </summary>
		private void InsertLoopNode(ActionNode actionNode)
		{
			LoopNode	loopNode = new LoopNode();
			actionNode.Nodes.Add(loopNode);
			actionNode.Expand();
		}

		/// <summary>
		/// Gives a check action empty True and False branches; True comes first, which
		/// ActionUpdated checks to see whether branches already exist.
		/// </summary>
		private void InsertTrueFalseNodes(ActionNode actionNode)
		{
			TrueNode	trueNode = new TrueNode();
			FalseNode	falseNode = new FalseNode();
			actionNode.Nodes.Add(trueNode);
			actionNode.Nodes.Add(falseNode);
			actionNode.Expand();
		}

		/// <summary>
		/// Sets a node's text and icon from its operation and the type of the element it targets.
		/// An ID pair with no map entry is handled as an element-less step; a known element picks
		/// its case by control type and then a sentence per operation, naming the element, its
		/// window and the value. Any combination not listed ends in the text Not supported action.
		/// </summary>
		private void FormatActionNode(ActionNode actionNode)
		{
			string unsupportedActionText="Not supported action.";
			UIElement uiElement = uiElements.ReturnUIElement(actionNode.WindowID, actionNode.ElementID);
			// No element found: only Delay, SaveScreenshot, Loop, RunScript and Pause have text
			// here, so an element-based step whose element is gone from the map shows as
			// unsupported.
			if (uiElement==null){
				actionNode.ImageIndex = (int)Icons.ProgrammingFile;
				actionNode.SelectedImageIndex = (int)Icons.ProgrammingFile;
				// Example: Delay with the value 500 reads Wait for 500 milliseconds.
				if (actionNode.Operation == "Delay"){
					actionNode.Text = "Wait for "+ actionNode.Value+" milliseconds.";
				}
				else if (actionNode.Operation == "SaveScreenshot"){
					actionNode.Text = "Save desktop's screenshot to " + actionNode.Value +".";
				}
                else if (actionNode.Operation == "Loop")
                {
                    actionNode.Text = "Execute the below action(s) " + actionNode.Value + " time.";
                }
                else if (actionNode.Operation == "RunScript")
                {
                    actionNode.Text = "Execute actions from the script file " + actionNode.Value + ".";
                }
                else if (actionNode.Operation == "Pause")
                {
                    actionNode.Text = "Pause execution and wait from user interaction.";
                }
				else{
					actionNode.Text=unsupportedActionText;
				}
				return;
			}
			// Matched against the control type string stored in the map for this element.
			switch(uiElement.ControlType){
				// Window is the only case with focus, state, move, resize and close texts and the
				// only one where CheckWindowState has a sentence; Move shows the recorded X,Y pair
				// and Resize the width,height pair.
				case "ControlType.Window":
					actionNode.ImageIndex = (int)Icons.Windows;
					actionNode.SelectedImageIndex = (int)Icons.Windows;
					if (actionNode.Operation == "SetFocus")
						actionNode.Text = "Set focus to \"" + uiElement.Name +"\" window.";
					else if (actionNode.Operation == "Restore")
						actionNode.Text = "Restore the \"" + uiElement.Name +"\" window.";
					else if (actionNode.Operation == "Maximize")
						actionNode.Text = "Maximize the \"" + uiElement.Name +"\" window.";
					else if (actionNode.Operation == "Minimize")
						actionNode.Text = "Minimize the \"" + uiElement.Name +"\" window.";
					else if (actionNode.Operation == "Move")
						actionNode.Text = "Move the \"" + uiElement.Name +"\" window to the screen coordinates " + actionNode.Value + ".";
					else if (actionNode.Operation == "Resize")
						actionNode.Text = "Resize the \"" + uiElement.Name +"\" window to " + actionNode.Value + "pixels.";
					else if (actionNode.Operation == "Close")
						actionNode.Text = "Close the \"" + uiElement.Name +"\" window.";
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's state is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" window's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Buttons offer Invoke plus the common checks; CheckWindowState and CheckValue
				// show as unsupported.
				case "ControlType.Button":
					actionNode.ImageIndex = (int)Icons.Button;
					actionNode.SelectedImageIndex = (int)Icons.Button;
					if (actionNode.Operation == "Invoke"){
                        actionNode.Text = "Invoke the button \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" button's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Hyperlinks follow the button case with their own icon.
				case "ControlType.Hyperlink":			
					actionNode.ImageIndex = (int)Icons.Referal;
					actionNode.SelectedImageIndex = (int)Icons.Referal;
					if (actionNode.Operation == "Invoke"){
						actionNode.Text = "Invoke the hyperlink \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" hyperlink's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				case "ControlType.CheckBox":
					actionNode.ImageIndex = (int)Icons.CheckBox;
					actionNode.SelectedImageIndex = (int)Icons.CheckBox;
					// The recorded value picks the verb: On selects and any other value deselects,
					// the same split playback uses for Toggle.
					if (actionNode.Operation == "Toggle"){
						if (actionNode.Value=="On")
							actionNode.Text = "Select the checkbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
						else
							actionNode.Text = "Deselect the checkbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" checkbox's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Comboboxes cover expand or collapse, typed values and item selection, with the
				// value shown in quotes.
				case "ControlType.ComboBox":
					actionNode.ImageIndex = (int)Icons.FormTextBox;
					actionNode.SelectedImageIndex = (int)Icons.FormTextBox;
					// Expand reads as expand and any other value as collapse, as in playback.
					if (actionNode.Operation == "ExpandCollapse"){
						if (actionNode.Value=="Expand")
							actionNode.Text = "Expand the combobox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
						else
							actionNode.Text = "Collapse the combobox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "SetValue"){
						actionNode.Text = "Set value\"" + actionNode.Value +"\" in combobox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "SelectItem")
						actionNode.Text = "Select the item \"" + actionNode.Value + "\" in combobox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" combobox's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				// List and data grid share one case and one set of texts, both calling the control
				// a listbox.
				case "ControlType.List":			
				case "ControlType.DataGrid":
					actionNode.ImageIndex =  (int)Icons.SelectList;
					actionNode.SelectedImageIndex = (int)Icons.SelectList;
					// Item operations swap the list icon for the list item icon.
					if (actionNode.Operation == "SelectItem"){
						actionNode.ImageIndex =  (int)Icons.ListItem;
						actionNode.SelectedImageIndex = (int)Icons.ListItem;
						actionNode.Text = "Select the item \"" + actionNode.Value + "\" in the listbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "InvokeItem"){
						actionNode.ImageIndex =  (int)Icons.ListItem;
						actionNode.SelectedImageIndex = (int)Icons.ListItem;
						actionNode.Text = "Invoke the item \"" + actionNode.Value + "\" in the listbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckItem")
						actionNode.Text = "Check the item \"" + actionNode.Value + "\" in the listbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "UnCheckItem")
						actionNode.Text = "UnCheck the item \"" + actionNode.Value + "\" in the listbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "AddItemToSelection")
						actionNode.Text = "Add the item \"" + actionNode.Value + "\" to the selection in the listbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "RemoveItemFromSelection")
						actionNode.Text = "Remove the item \"" + actionNode.Value + "\" from the selection in the listbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "ScrollVertical")
						actionNode.Text = "Vertically scroll the listbox \"" + uiElement.Name +"\" \"" + actionNode.Value + "%\"  from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "ScrollHorizontal")
						actionNode.Text = "Horizontally scroll the listbox \"" + uiElement.Name +"\" \"" + actionNode.Value + "%\"  from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "InvokeHeader"){
						actionNode.Text = "Invoke the header \"" + actionNode.Value + "\" in the listbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" listbox's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Text boxes are one of the four cases where CheckValue has a sentence, along with
				// spinners, documents and sliders.
				case "ControlType.Edit":
					actionNode.ImageIndex = (int)Icons.TextFile;
					actionNode.SelectedImageIndex = (int)Icons.TextFile;
					if (actionNode.Operation == "SetValue"){
						actionNode.Text = "Set value\"" + actionNode.Value +"\" in textbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
                    else if (actionNode.Operation == "SelectText")
                    {
						actionNode.Text = "Select the text\"" + actionNode.Value +"\" in textbox \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" textbox's vale is equal to " + actionNode.Value+".";
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Spinners, like sliders, record SetRangeValue with the new value.
				case "ControlType.Spinner":
					actionNode.ImageIndex = (int)Icons.OriginalFileRestore;
					actionNode.SelectedImageIndex = (int)Icons.OriginalFileRestore;
					if (actionNode.Operation == "SetRangeValue"){
						actionNode.Text = "Set range value\"" + actionNode.Value +"\" in spinner \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" spinner's vale is equal to " + actionNode.Value+".";
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Menu bars hold InvokeMenu steps whose value is the menu path built in
				// OnFocusChange, shown as recorded.
				case "ControlType.MenuBar":
					actionNode.ImageIndex = (int)Icons.AssemblyGroup;
					actionNode.SelectedImageIndex = (int)Icons.AssemblyGroup;
					if (actionNode.Operation == "InvokeMenu"){
						actionNode.Text = "Invoke the menu\"" + actionNode.Value +"\" in menustrip \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" menu's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Radio buttons have a single Select step that carries no value.
				case "ControlType.RadioButton":
					actionNode.ImageIndex = (int)Icons.RadioButton;
					actionNode.SelectedImageIndex = (int)Icons.RadioButton;
					if (actionNode.Operation == "Select")
						actionNode.Text = "Select the option \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" option's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Documents cover SetText, SelectText and scrolling, with the scroll value shown
				// as a percentage.
				case "ControlType.Document":
					actionNode.ImageIndex = (int)Icons.OriginalFile;
					actionNode.SelectedImageIndex = (int)Icons.OriginalFile;
					if (actionNode.Operation == "SetText"){
						actionNode.Text = "Set the text \"" + actionNode.Value +"\" in document \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
                    else if (actionNode.Operation == "SelectText")
                    {
						actionNode.Text = "Select the text\"" + actionNode.Value +"\" in document \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "ScrollVertical")
						actionNode.Text = "Vertically scroll the document \"" + uiElement.Name +"\" \"" + actionNode.Value + "%\"  from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "ScrollHorizontal")
						actionNode.Text = "Horizontally scroll the document \"" + uiElement.Name +"\" \"" + actionNode.Value + "%\"  from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" document's vale is equal to " + actionNode.Value+".";
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Tabs record SelectTab with the tab's name as value and the tab control as
				// element.
				case "ControlType.Tab":
					actionNode.ImageIndex = (int)Icons.Tab;
					actionNode.SelectedImageIndex = (int)Icons.Tab;
					if (actionNode.Operation == "SelectTab"){
						actionNode.Text = "Select the tab \"" + actionNode.Value +"\" in \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tab's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				// Trees record expand, collapse and item steps against the tree itself, with the
				// value naming the item.
				case "ControlType.Tree":
					actionNode.ImageIndex = (int)Icons.TreeView;
					actionNode.SelectedImageIndex = (int)Icons.TreeView;
					if (actionNode.Operation == "ExpandTree"){
						actionNode.Text = "Expand the tree  \"" + actionNode.Value +"\" in \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CollapseTree"){
						actionNode.Text = "Collapse the tree  \"" + actionNode.Value +"\" in \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "SelectItem")
						actionNode.Text = "Select the item \"" + actionNode.Value + "\" in the tree view \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "CheckItem")
						actionNode.Text = "Check the item \"" + actionNode.Value + "\" in the tree view \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "UnCheckItem")
						actionNode.Text = "UnCheck the item \"" + actionNode.Value + "\" in the tree view \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "AddItemToSelection")
						actionNode.Text = "Add the item \"" + actionNode.Value + "\" to the selection in the tree view \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "RemoveItemFromSelection")
						actionNode.Text = "Remove the item \"" + actionNode.Value + "\" from the selection in the tree view \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "ScrollVertical")
						actionNode.Text = "Vertically scroll the tree view \"" + uiElement.Name +"\" \"" + actionNode.Value + "%\"  from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "ScrollHorizontal")
						actionNode.Text = "Horizontally scroll the tree view \"" + uiElement.Name +"\" \"" + actionNode.Value + "%\"  from the \"" + uiElement.WindowName +"\" window.";
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" tree's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = unsupportedActionText;
					else
						actionNode.Text=unsupportedActionText;
					break;
				case "ControlType.Slider":
					actionNode.ImageIndex = (int)Icons.Property;
					actionNode.SelectedImageIndex = (int)Icons.Property;
					if (actionNode.Operation == "SetRangeValue"){
						actionNode.Text = "Set range value\"" + actionNode.Value +"\" in slider \"" + uiElement.Name +"\" from the \"" + uiElement.WindowName +"\" window.";
					}
					else if (actionNode.Operation == "CheckEnabled")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider is enabled or not.";
					else if (actionNode.Operation == "CheckBoundingRectangle")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's bounding rectangle is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckHeight")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's height is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWidth")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's width is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckTop")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's top is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckLeft")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's left is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckName")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's name is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckWindowState")
						actionNode.Text = unsupportedActionText;
					else if (actionNode.Operation == "CheckOffScreen")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider is offscreen or not.";
					else if (actionNode.Operation == "CheckKeyboardFocus")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider has keyboard focus or not.";
					else if (actionNode.Operation == "CheckHelpText")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's help text is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAcceleratorKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's accelerator key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckAccessKey")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's access key is equal to " + actionNode.Value+".";
					else if (actionNode.Operation == "CheckSubItem")
						actionNode.Text = "Check that an item named " + actionNode.Value+" exist under " + uiElement.Name;
					else if (actionNode.Operation == "CheckValue")
						actionNode.Text = "Check that the \"" + uiElement.Name +"\" slider's vale is equal to " + actionNode.Value+".";
					else
						actionNode.Text=unsupportedActionText;
					break;
				// A control type not listed keeps the element-less icon and is shown as
				// unsupported, whatever the operation.
				default:
					actionNode.ImageIndex = (int)Icons.ProgrammingFile;
					actionNode.SelectedImageIndex = (int)Icons.ProgrammingFile;
					actionNode.Text = unsupportedActionText;
					break;
			}
		}
		/// <summary>
		/// Forwards the private event to the public one on the thread that runs it, which is the UI
		/// thread when it comes through BeginInvoke.
		/// </summary>
		private void OnRecorderStarted(object sender, EventArgs e)
		{
			if (RecorderStarted != null) {
				RecorderStarted(sender,e);
			}
		}
			
		private void OnRecorderStopped(object sender, EventArgs e)
		{
			if (RecorderStopped != null) {
				RecorderStopped(sender, e);
			}
		}
		private void OnExecutionCompleted(object sender, EventArgs e)
		{
			if (ExecutionCompleted != null) {
				ExecutionCompleted(sender, e);
			}
		}

		/// <summary>
		/// Runs on the UI thread for each recorded step and inserts it before the marker chosen by
		/// UpdateTreeToRec. A step that isEquals reports as equal to the previous one is dropped,
		/// so repeated events for one action give one node. The previous step is replaced even when
		/// dropped, so three equal steps in a row still add just one.
		/// </summary>
		private void AddEvent(ActionNode eventNode)
		{
			if (!LogEvent)
				return;
			// Expanded so each new step is visible as it arrives.
			if (!NodeAfterSelectedNode.Parent.IsExpanded)
				NodeAfterSelectedNode.Parent.Expand();
			if (!eventNode.isEquals(prevActionNode))
				NodeAfterSelectedNode.Parent.Nodes.Insert(NodeAfterSelectedNode.Index , eventNode);
			prevActionNode=eventNode;
		}

		/// <summary>
		/// Chooses where recorded steps go and disables the tree so it cannot be edited while
		/// AddEvent inserts. For a selected container a DummyNode is appended as marker, so steps
		/// become its last children; for a selected action the next sibling is the marker, so steps
		/// land just after the action.
		/// </summary>
		private void UpdateTreeToRec()
		{
			if (treeView.SelectedNode.GetType()!=typeof(ActionNode)){
				treeView.SelectedNode.Nodes.Add(new DummyNode());
				NodeAfterSelectedNode = treeView.SelectedNode.Nodes[treeView.SelectedNode.Nodes.Count-1];
			}
			else{
				try{
					// Indexing past the last sibling throws, and the catch below handles a
					// selected action that is last.
					NodeAfterSelectedNode = treeView.SelectedNode.Parent.Nodes[treeView.SelectedNode.Index+1];
				}catch (Exception){
					// A DummyNode at the end of the parent serves as marker; UnSubscribeEvents
					// removes it when recording stops.
					treeView.SelectedNode.Parent.Nodes.Add(new DummyNode());
					NodeAfterSelectedNode = treeView.SelectedNode.Parent.Nodes[treeView.SelectedNode.Parent.Nodes.Count-1];
				}
			}
			treeView.Enabled = false;
		}

		/// <summary>
		/// Disables the tree during playback; StopExec enables it again.
		/// </summary>
		private void UpdateTreeToExec()
		{
			treeView.Enabled = false;
		}

		/// <summary>
		/// Begins recording the window with the given handle. The tree update is posted before the
		/// worker thread starts, so it is queued ahead of the steps the handlers post later and
		/// NodeAfterSelectedNode is set before AddEvent needs it.
		/// </summary>
		public void StartRecording(IntPtr windowHandle)
		{
			LogEvent=true;
		    asyncResult=BeginInvoke(treeEventDelegate);
			// Kept for IsElementUnderAUT, which climbs from an element up to the desktop.
			desktopElement	= AutomationElement.RootElement;
			rootElement		= AutomationElement.FromHandle(windowHandle);

			// Registers the root window with the element map and notes its runtime ID so its
			// closing can be recognised later.
			int		WindowID	=uiElements.ReturnWindowID(rootElement);
			
			UpdateRunTimePropertiesCollection(WindowID,rootElement.GetRuntimeId());
			
			// Without a handle BeginInvoke has nowhere to post, so the thread is only started once
			// the control has one.
			if(IsHandleCreated) {
				eventRecorder = new System.Threading.Thread(new ThreadStart(EventRecorderThread));
				eventRecorder.Start();
			}
			
		}

		/// <summary>
		/// Thread body; registering here keeps the cache request active on this thread while the
		/// handlers are added.
		/// </summary>
		private void EventRecorderThread()
		{
			SubscribeEvents();
		}
		/// <summary>
		/// Adds the handlers inside an active cache request covering the whole subtree, so elements
		/// passed to the handlers carry these properties cached. OnPropertyChange reads
		/// Cached.ControlType, so ControlTypeProperty has to stay in this list.
		/// </summary>
		public void SubscribeEvents()
		{
			CacheRequest	cacheRequest = new CacheRequest();
			cacheRequest.TreeScope = TreeScope.Subtree;
			cacheRequest.Add(AutomationElement.ClassNameProperty);
			cacheRequest.Add(AutomationElement.ControlTypeProperty);
			cacheRequest.Add(AutomationElement.AutomationIdProperty);
			cacheRequest.Add(AutomationElement.NameProperty);
			cacheRequest.Add(AutomationElement.LocalizedControlTypeProperty);
			cacheRequest.Add(AutomationElement.BoundingRectangleProperty);
			cacheRequest.Add(AutomationElement.IsPasswordProperty);
			cacheRequest.Add(AutomationElement.IsControlElementProperty);
			cacheRequest.Add(AutomationElement.IsContentElementProperty);
			
			// The request is active only inside the using block, which covers all the registration
			// calls.
			using(cacheRequest.Activate())
			{
				RegisterForEvents();
			}
		}
		/// <summary>
		/// Ends recording on the UI thread: removes all UI Automation handlers of the process,
		/// including the per-window close handlers, takes out a DummyNode marker, enables the tree,
		/// saves the element map with any IDs added while recording and raises RecorderStopped.
		/// </summary>
		public void UnSubscribeEvents()
		{
			Automation.RemoveAllEventHandlers();
			// An action used as marker stays; only a DummyNode added by UpdateTreeToRec is
			// removed.
			if (NodeAfterSelectedNode != null){
				if (NodeAfterSelectedNode.GetType()==typeof(DummyNode))
					NodeAfterSelectedNode.Remove();
			}
			treeView.Enabled=true;
			uiElements.SaveUIElementToFile();	
			// Posted so that RecorderStopped subscribers run after this method has finished.
			BeginInvoke(onRecorderStopped,this,EventArgs.Empty);
		}
		/// <summary>
		/// Posted by StopExecuting to enable the tree on the UI thread.
		/// </summary>
		private void StopExec()
		{
			treeView.Enabled=true;
		}

		/// <summary>
		/// Registers the handlers used while recording against rootElement and its subtree, except
		/// the focus handler, which sees focus changes across the desktop and filters them itself.
		/// </summary>
		private void RegisterForEvents()
		{
			try{
				focusEventHandler = new AutomationFocusChangedEventHandler(OnFocusChange);
				automationEventHandler = new AutomationEventHandler(OnAutomationEvent);
				windowCloseHandler = new AutomationEventHandler(OnWindowClose);
				targetCloseHandler = new AutomationEventHandler(OnTargetClose);
				propertyChangeHandler = new AutomationPropertyChangedEventHandler(OnPropertyChange);
				Automation.AddAutomationFocusChangedEventHandler(focusEventHandler);
				
				// Invoke, selection and text-selection events share OnAutomationEvent, which tells
				// them apart by EventId and by the source's control type.
				Automation.AddAutomationEventHandler(InvokePattern.InvokedEvent, rootElement, TreeScope.Subtree, automationEventHandler);
				Automation.AddAutomationEventHandler(SelectionItemPattern.ElementSelectedEvent, rootElement, TreeScope.Subtree, automationEventHandler);
				Automation.AddAutomationEventHandler(SelectionItemPattern.ElementAddedToSelectionEvent, rootElement, TreeScope.Subtree, automationEventHandler);
				Automation.AddAutomationEventHandler(SelectionItemPattern.ElementRemovedFromSelectionEvent, rootElement, TreeScope.Subtree, automationEventHandler);
				Automation.AddAutomationEventHandler(TextPattern.TextSelectionChangedEvent, rootElement, TreeScope.Subtree, automationEventHandler);
				
				// Window openings also go to OnAutomationEvent, which records a SetFocus and adds
				// a close handler for the new window.
				Automation.AddAutomationEventHandler(WindowPattern.WindowOpenedEvent, rootElement, TreeScope.Subtree, automationEventHandler);
				// Only the root window's own closing goes to OnTargetClose, which records the
				// close and ends recording.
				Automation.AddAutomationEventHandler(WindowPattern.WindowClosedEvent, rootElement, TreeScope.Element, targetCloseHandler);
				// Property changes are limited to those listed in propertiesToHandle.
				Automation.AddAutomationPropertyChangedEventHandler(rootElement, TreeScope.Subtree,propertyChangeHandler,propertiesToHandle);
				BeginInvoke(onRecorderStarted,this,EventArgs.Empty);
			}catch (Exception){//descendent node missing//
				// RecorderStarted is still raised before the stop is posted, so listeners see the
				// same start and stop order as in a normal run.
				BeginInvoke(onRecorderStarted,this,EventArgs.Empty);
				BeginInvoke(stopRecDelegate);
			}
		}

		/// <summary>
		/// Records menu commands, which are seen through focus rather than invoke events. Focus on
		/// a menu item of the recorded window prepares a pending InvokeMenu step; focus moving to
		/// anything that is not a menu item posts the pending step. Focus on a menu item outside
		/// the recorded window does neither.
		/// </summary>
		private void OnFocusChange(object src, AutomationFocusChangedEventArgs e)
		{
			AutomationElement element	= src as AutomationElement;
			if (element.Current.ControlType == ControlType.MenuItem){
				if (IsElementUnderAUT(element)){
					// Cleared first so that focusing an item without the Invoke pattern drops any
					// earlier pending menu step.
					lastSelectedMenu=null;
					//we get all menus of submenus
					object objPatt = null;
					element.TryGetCurrentPattern(InvokePattern.Pattern, out objPatt);
					if (objPatt == null) 
						return;
					ArrayList menunames = new ArrayList();
					AutomationElement parentElement = element;
					// Climbs from the item through menu items and menus, collecting item names
					// child first; the loop stops at the first ancestor that is neither, and that
					// ancestor becomes the recorded element.
					while(parentElement.Current.ControlType == ControlType.MenuItem || (parentElement.Current.ControlType == ControlType.Menu)){
						if (parentElement.Current.ControlType != ControlType.Menu)
							menunames.Add(parentElement.Current.Name);
						parentElement= GetParent(parentElement);
					}
                    // Both IDs come from that ancestor and its top-level window, so the step
                    // targets the element holding the menus rather than the item.
                    int WindowID = uiElements.ReturnWindowID(GetTopLevelWindow(parentElement));
					int ElementID = uiElements.ReturnElementID(WindowID,parentElement);
					const string Operation = "InvokeMenu";
					string Value = "";
					// Reverses the names into a path with a trailing separator. Example: focus on
					// Save As under File collects Save As then File and gives File;Save As;.
					for(int j=menunames.Count-1;j>-1;j--){
						Value+=menunames[j].ToString()+";";
					}
					lastSelectedMenu = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(lastSelectedMenu);
				}
			}
			else{//ele not AUTE
				// Focus has left the menus, so any pending menu step is posted now.
				AddMenuSelectionEventToEditor();
			}			
	
		}
		/// <summary>
		/// Posts the pending menu step, first posting any pending SetText so a text edit made
		/// before the menu keeps its place. The pending menu is cleared either way.
		/// </summary>
		private void AddMenuSelectionEventToEditor()
		{
			if (lastSelectedMenu!=null){
				AddSetTextEventToEditor();
				asyncResult = BeginInvoke(eventDelegate, new object[]{lastSelectedMenu});
			}//end : if (lastSelectedMenu!=null){
			lastSelectedMenu = null;
		}
		
		/// <summary>
		/// Posts and clears the pending document SetText step, if there is one.
		/// </summary>
		private void AddSetTextEventToEditor()
		{
			if (lastSetText!=null){
				asyncResult = BeginInvoke(eventDelegate, new object[]{lastSetText});
				lastSetText = null;
			}
		}

		/// <summary>
		/// Stores the runtime ID for a window ID, replacing the entry if that window ID is already
		/// known, so a reopened window is matched by its newest runtime ID.
		/// </summary>
		private void UpdateRunTimePropertiesCollection(int WindowID, int[] RunTimeID)
		{
			bool found =false;
			foreach(RunTimeProperties rtpc in RunTimePropertiesCollection){
				if (rtpc.WindowID==WindowID){
					rtpc.RunTimeID = RunTimeID;
					found =true;
					break;
				}
			}
			if (!found){
				RunTimeProperties rtpc = new RunTimeProperties();
				rtpc.WindowID = WindowID;
				rtpc.RunTimeID = RunTimeID;
				RunTimePropertiesCollection.Add(rtpc);
			}
		}
		/// <summary>
		/// Turns invoke, selection and text-selection events into steps, choosing the recorded
		/// element and operation by the source's control type. Pending menu and text steps are
		/// posted first so they stay ahead of this one. Sources of other control types record
		/// nothing.
		/// </summary>
		private void OnAutomationEvent(object src, AutomationEventArgs e)
		{			
			AddMenuSelectionEventToEditor();			
			AutomationElement element	= src as AutomationElement;
			// While events keep coming from the document being typed into, its pending SetText
			// stays open to absorb more typing.
			if (prevRichTextElement != element)
				AddSetTextEventToEditor();

			int		WindowID	= 0;
			int		ElementID	= 0;
			string	Operation	= "";
			string	Value		= "";
			ActionNode nodeEvent;
			
			if (element.Current.ControlType==ControlType.Window){
				WindowID =uiElements.ReturnWindowID(element);
				// A newly opened window gets its runtime ID stored and a close handler of its own,
				// which OnWindowClose needs to record a Close later.
				if (e.EventId==WindowPattern.WindowOpenedEvent){
					UpdateRunTimePropertiesCollection(WindowID,element.GetRuntimeId());
					Automation.AddAutomationEventHandler(WindowPattern.WindowClosedEvent, element, TreeScope.Element, windowCloseHandler);
				}
				// A window is recorded as its own element, so window steps carry equal window and
				// element IDs.
				ElementID = WindowID;
				Operation = "SetFocus";
				nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
				FormatActionNode(nodeEvent);
				asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
			}
			else if (element.Current.ControlType==ControlType.Button){
				// Buttons whose parent is a combobox, slider or spinner, or whose grandparent is a
				// list, data grid, document or tree, are skipped; the enclosing control's own
				// events describe the change.
				AutomationElement enclosingParent =GetParent(element);
				AutomationElement actualenclosingParent = GetParent(enclosingParent);
				if (enclosingParent.Current.ControlType == ControlType.ComboBox)
					return;
				if (enclosingParent.Current.ControlType == ControlType.Slider)
					return;
				if (enclosingParent.Current.ControlType == ControlType.Spinner)
					return;
				if (actualenclosingParent.Current.ControlType==ControlType.List)
					return;
				if (actualenclosingParent.Current.ControlType==ControlType.DataGrid)//in datagrid 
					return;
				if (actualenclosingParent.Current.ControlType==ControlType.Document)
					return;
				if (actualenclosingParent.Current.ControlType==ControlType.Tree)
					return;
				// Element IDs are looked up within the top-level window found by climbing the
				// control view.
				WindowID =uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				if (e.EventId==InvokePattern.InvokedEvent){
					Operation="Invoke";
				}				
				nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
				FormatActionNode(nodeEvent);
				asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
			}
			else if (element.Current.ControlType==ControlType.Hyperlink){
				WindowID =uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				if (e.EventId==InvokePattern.InvokedEvent){
					Operation="Invoke";
				}
				nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
				FormatActionNode(nodeEvent);
				asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
			}
			
			else if (element.Current.ControlType==ControlType.ListItem || element.Current.ControlType==ControlType.DataItem){
				// Item steps are recorded against the containing control rather than the item,
				// with the item's name as value.
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				// A selected item whose grandparent is a combobox or list is recorded against that
				// grandparent; otherwise against the item's direct parent.
				AutomationElement listenclosingParent = GetParent(GetParent(element));//that of the parent
				if (listenclosingParent.Current.ControlType==ControlType.ComboBox || listenclosingParent.Current.ControlType==ControlType.List)
					ElementID = uiElements.ReturnElementID(WindowID,listenclosingParent);
				else
					ElementID = uiElements.ReturnElementID(WindowID,GetParent(element));
				// The operation follows the event kind; an invoke on an item records nothing.
				if (e.EventId==SelectionItemPattern.ElementSelectedEvent)
					Operation="SelectItem";
				else if (e.EventId==SelectionItemPattern.ElementAddedToSelectionEvent)
					Operation="AddItemToSelection";
				else if (e.EventId==SelectionItemPattern.ElementRemovedFromSelectionEvent)
					Operation="RemoveItemFromSelection";
				else if (e.EventId==InvokePattern.InvokedEvent)//happens when last selected item in combo is item is selected again
					return;
				object objPatt = null;
				TogglePattern tgp;
				// An item that can toggle is recorded as a check or uncheck using its state after
				// the event, replacing the selection operation.
				if(element.TryGetCurrentPattern(TogglePattern.Pattern, out objPatt)){
									tgp = (TogglePattern) objPatt;
					if (tgp.Current.ToggleState == ToggleState.On){
						Operation = "CheckItem";
					}
					else{
						Operation = "UnCheckItem";
					}
				}
				// The item's name is the value playback uses to find it again.
				Value = element.Current.Name;
				nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
				FormatActionNode(nodeEvent);
				asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
			}
			
			else if (element.Current.ControlType==ControlType.Edit){
				// Text boxes record only selections here; typed values arrive as property changes
				// in OnPropertyChange.
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID	= uiElements.ReturnElementID(WindowID,element);
				// Only a non-empty selection is recorded, as SelectText with the text of the first
				// selected range; GetText(-1) asks for the whole range with no length limit.
				if (e.EventId==TextPattern.TextSelectionChangedEvent){
                    object pattern = element.GetCurrentPattern(TextPattern.Pattern);
					TextPattern textPattern = pattern as TextPattern;
					TextPatternRange [] textPatternRangeArr = textPattern.GetSelection();
					string selectedText = textPatternRangeArr[0].GetText(-1);
					if (selectedText.Length>0){
						Operation="SelectText";
						Value=selectedText;
						nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
						FormatActionNode(nodeEvent);
						asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
					}
				}
			}				
			else if (element.Current.ControlType==ControlType.RadioButton){
				// A radio button is recorded only on its own selection event, as Select with no
				// value.
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID	= uiElements.ReturnElementID(WindowID,element);
				if (e.EventId==SelectionItemPattern.ElementSelectedEvent){
					Operation="Select";
					Value="";
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
			}
			else if (element.Current.ControlType==ControlType.Document){
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID	= uiElements.ReturnElementID(WindowID,element);
				// A non-empty selection posts any pending SetText and then a SelectText. An empty
				// selection, as when typing moves the caret, compares the document's text with the
				// copy kept in the element map and, if it changed, keeps a SetText step pending
				// instead of posting it.
				if (e.EventId==TextPattern.TextSelectionChangedEvent){
					object pattern = element.GetCurrentPattern(TextPattern.Pattern);
					TextPattern textPattern = pattern as TextPattern;
					TextPatternRange [] textPatternRangeArr = textPattern.GetSelection();
					string selectedText = textPatternRangeArr[0].GetText(-1);
					if (selectedText.Length>0){
						AddSetTextEventToEditor();
						Operation="SelectText";
						Value=selectedText;
						nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
						FormatActionNode(nodeEvent);
						asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
					}
					else{
						string prevText = uiElements.ReturnInnerText(WindowID,ElementID);
						string NewText = "";

						// The whole document range is read and compared with the stored copy, so a
						// caret move without an edit records nothing.
						NewText = textPattern.DocumentRange.GetText(-1);
						if (prevText!=NewText){
							prevRichTextElement = element;
							// The map copy is updated so the next comparison starts from this
							// text.
							uiElements.UpdateInnerText(WindowID,ElementID,NewText);
							Operation="SetText";
							// Carriage returns are stripped from the recorded value; example: a CR
							// LF pair between two words is recorded as a bare line feed.
							Value=NewText.Replace("\r","");
							// Left pending rather than posted; each further edit replaces it, and
							// the last one is posted by an automation event from another element,
							// by a property change, or ahead of a menu step.
							lastSetText = new ActionNode(ElementID,WindowID,Operation,Value);
							FormatActionNode(lastSetText);
						}
					}
				}
			}
			else if (element.Current.ControlType==ControlType.TabItem){
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				// A tab item is recorded against its parent tab control with the tab's name as
				// value.
				AutomationElement parentelement = GetParent(element);
				ElementID	= uiElements.ReturnElementID(WindowID,parentelement);
				if (e.EventId==SelectionItemPattern.ElementSelectedEvent){
					Operation="SelectTab";
					Value=element.Current.Name;
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
			}
			else if (element.Current.ControlType==ControlType.TreeItem){
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				AutomationElement parentelement = element;
				// Climbs past nested tree items to the tree, so item steps at any depth are
				// recorded against the tree element.
				while(parentelement.Current.ControlType==ControlType.TreeItem){
					parentelement = GetParent(parentelement);
				}
				ElementID	= uiElements.ReturnElementID(WindowID,parentelement);
				if (e.EventId==SelectionItemPattern.ElementSelectedEvent)
					Operation="SelectItem";
				else if (e.EventId==SelectionItemPattern.ElementAddedToSelectionEvent)
					Operation="AddItemToSelection";
				else if (e.EventId==SelectionItemPattern.ElementRemovedFromSelectionEvent)
					Operation="RemoveItemFromSelection";
				else if (e.EventId==InvokePattern.InvokedEvent)//happens when last selected item in combo is item is selected again
					return;
				object objPatt = null;
				TogglePattern tgp;
				if(element.TryGetCurrentPattern(TogglePattern.Pattern, out objPatt)){
					tgp = (TogglePattern) objPatt;
					if (tgp.Current.ToggleState == ToggleState.On){
						Operation = "CheckItem";
					}
					else{
						Operation = "UnCheckItem";
					}
				}
				Value = element.Current.Name;
				nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
				FormatActionNode(nodeEvent);
				asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
			}
		}

		/// <summary>
		/// Turns property changes in the recorded window into steps. The control type is read from
		/// the cache filled by SubscribeEvents, and pending menu and text steps are posted first so
		/// they stay ahead of the new one.
		/// </summary>
		private void OnPropertyChange(object src, AutomationPropertyChangedEventArgs e)
		{
			AddMenuSelectionEventToEditor();			
			AddSetTextEventToEditor();			
			AutomationElement element	= src as AutomationElement;

			int		WindowID	= 0;
			int		ElementID	= 0;
			string	Operation	= "";
			string	Value		= "";			
			ActionNode nodeEvent;

			if (element.Cached.ControlType==ControlType.Window){
				WindowID = uiElements.ReturnWindowID(element);
				ElementID = WindowID;
				if (e.Property.ProgrammaticName=="WindowPatternIdentifiers.WindowOpenedProperty"){
					Operation = "SetFocus";
					Value = "";
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
				else if (e.Property==WindowPatternIdentifiers.WindowVisualStateProperty){
					// The new value's text picks Restore, Maximize or Minimize; any other text
					// leaves the operation empty.
					if (e.NewValue.ToString()=="Normal"){
						Operation="Restore";
					}
					else if (e.NewValue.ToString()=="Maximized"){
						Operation="Maximize";
					}
					else if (e.NewValue.ToString()=="Minimized"){
						Operation="Minimize";
					}
					Value="";
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
				else if (e.Property==AutomationElementIdentifiers.BoundingRectangleProperty){
					// The last bounding rectangle kept in the map for this window is the baseline;
					// nothing is recorded if the rectangle is unchanged.
					System.Windows.Rect window_old_BoundingRectangle = uiElements.ReturnWindowBoundingRectangle(ElementID);
					System.Windows.Rect window_new_BoundingRectangle = element.Current.BoundingRectangle;
					if (window_old_BoundingRectangle != window_new_BoundingRectangle){
						// Rectangles with both X and Y at -4, or both at -32000, are not recorded.
						if ((window_new_BoundingRectangle.X==-4)&&(window_new_BoundingRectangle.Y==-4))
							return;
                        if ((window_new_BoundingRectangle.X == -32000) && (window_new_BoundingRectangle.Y == -32000))
							return;
						// Equal size means the window only moved. Example: from 100,100 at 800 by
						// 600 to 150,120 at the same size records Move with 150,120; growing to
						// 1024 by 768 records Resize with 1024,768.
						if((window_old_BoundingRectangle.Width == window_new_BoundingRectangle.Width) && (window_old_BoundingRectangle.Height == window_new_BoundingRectangle.Height)){
							Operation="Move";
							// Invariant culture keeps the comma-separated pair readable by
							// Point.Parse in playback whatever the locale.
							Value=window_new_BoundingRectangle.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + window_new_BoundingRectangle.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
						}
						else{
							Operation="Resize";
							Value=window_new_BoundingRectangle.Width.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + window_new_BoundingRectangle.Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
						}
						// Stored so the next change compares with this rectangle rather than an
						// older one.
						uiElements.SetWindowBoundingRectangle(WindowID, window_new_BoundingRectangle);
						nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
						FormatActionNode(nodeEvent);
						asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
					}
				}
			}

			else if (element.Cached.ControlType==ControlType.CheckBox){
				// Alternates on prvIsCheckBoxEvent: the first event after start is skipped, the
				// next toggle is recorded and sets the flag again so the one after is skipped. A
				// non-toggle event after a skip leaves the flag false.
				if (prvIsCheckBoxEvent){
					prvIsCheckBoxEvent=false;
					return;
				}
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				if (e.Property==TogglePattern.ToggleStateProperty){
					Operation="Toggle";
					// A new state of 1 is recorded as On and anything else as Off.
					if (e.NewValue.ToString()=="1")
						Value="On";
					else
						Value="Off";
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					prvIsCheckBoxEvent=true;
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
			}

			else if (element.Cached.ControlType==ControlType.ComboBox){
				// Combobox changes are recorded against the combobox itself.
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				if (e.Property==ExpandCollapsePattern.ExpandCollapseStateProperty){
					Operation="ExpandCollapse";
					// A new state of 1 records Expand and any other Collapse.
					if (e.NewValue.ToString()=="1")
						Value="Expand";
					else
						Value="Collapse";
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
				else if (e.Property==ValuePattern.ValueProperty){
					// Value changes alternate like checkbox events: the first is skipped and each
					// recorded one sets the flag so the next is skipped.
					if (prvIsComboBoxSelEvent){//Is Eventcatched for last combo item
						prvIsComboBoxSelEvent=false;
						return;
					}
				    prvIsComboBoxSelEvent=true;
					Operation="SetValue";
					Value=e.NewValue.ToString();
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
			}
			else if ((element.Cached.ControlType==ControlType.List)||(element.Cached.ControlType==ControlType.DataGrid)){
				// A list inside a combobox is skipped; the combobox's own value change records the
				// choice.
				if (GetParent(element).Current.ControlType==ControlType.ComboBox)//vertical scroll is handled by combo item selection
					return;
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				// Scroll percentages become ScrollVertical or ScrollHorizontal with the new
				// percentage as text, such as 50; bounding rectangle changes are ignored.
				if (e.Property==ScrollPattern.VerticalScrollPercentProperty)
					Operation="ScrollVertical";
				else if (e.Property==ScrollPattern.HorizontalScrollPercentProperty)
					Operation="ScrollHorizontal";
				else if (e.Property==AutomationElement.BoundingRectangleProperty)
					return;
				Value=e.NewValue.ToString();
				nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
				FormatActionNode(nodeEvent);
				asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
			}
			else if (element.Cached.ControlType==ControlType.Edit){
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				// Text box value changes become SetValue with the full new text.
				if (e.Property==ValuePattern.ValueProperty){
					//hack for multiple event control changed & also some wierdo program keep firing even empty text setting
					//as well as the check event of menu to keep track of last focus elemnet
					if (!element.Current.HasKeyboardFocus)
						return;
					Operation="SetValue";
					Value=e.NewValue.ToString();
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
			}
			else if (element.Cached.ControlType==ControlType.Spinner){
				// Spinner changes, like slider changes, become SetRangeValue with the new value as
				// text.
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				if (e.Property==RangeValuePattern.ValueProperty){
					Operation="SetRangeValue";
					Value=e.NewValue.ToString();
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
			}
			else if (element.Cached.ControlType==ControlType.Document){
				// Document scroll percentages are recorded as for lists; bounding rectangle
				// changes are ignored.
				WindowID   = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				if (e.Property==ScrollPattern.VerticalScrollPercentProperty)
					Operation="ScrollVertical";
				else if (e.Property==ScrollPattern.HorizontalScrollPercentProperty)
					Operation="ScrollHorizontal";
				else if (e.Property==AutomationElement.BoundingRectangleProperty)
					return;
				Value=e.NewValue.ToString();
				nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
				FormatActionNode(nodeEvent);
				asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
			}
			else if (element.Cached.ControlType==ControlType.TreeItem){
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				AutomationElement parentelement = element;
				// Climbs to the tree so the step is recorded against it, with the expanded or
				// collapsed item's name as value.
				while(parentelement.Current.ControlType==ControlType.TreeItem){
					parentelement = GetParent(parentelement);
				}
				ElementID	= uiElements.ReturnElementID(WindowID,parentelement);
				if (e.Property==ExpandCollapsePattern.ExpandCollapseStateProperty){
					// A new state of 1 records ExpandTree and any other CollapseTree.
					if (e.NewValue.ToString()=="1")
						Operation="ExpandTree";
					else
						Operation="CollapseTree";
					Value=element.Current.Name;
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
			}
			else if (element.Cached.ControlType==ControlType.Tree){
				// Tree scroll percentages are recorded as for lists and documents.
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				if (e.Property==ScrollPattern.VerticalScrollPercentProperty)
					Operation="ScrollVertical";
				else if (e.Property==ScrollPattern.HorizontalScrollPercentProperty)
					Operation="ScrollHorizontal";
				else if (e.Property==AutomationElement.BoundingRectangleProperty)
					return;
				Value=e.NewValue.ToString();
				nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
				FormatActionNode(nodeEvent);
				asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
			}

			else if (element.Cached.ControlType==ControlType.Slider){
				WindowID    = uiElements.ReturnWindowID(GetTopLevelWindow(element));
				ElementID = uiElements.ReturnElementID(WindowID,element);
				if (e.Property==RangeValuePattern.ValueProperty){
					Operation="SetRangeValue";
					Value=e.NewValue.ToString();
					nodeEvent = new ActionNode(ElementID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
				}
			}
		}
		/// <summary>
		/// Runs when the recorded root window closes: records its Close, then posts
		/// UnSubscribeEvents to end recording.
		/// </summary>
		private void OnTargetClose(object src, AutomationEventArgs e)
		{
			OnWindowClose(src, e);
            //prevent leaking when unattended
            asyncResult = BeginInvoke(stopRecDelegate); 
		}
		//whenever this condition occurs we need go back to its parent
		void OnWindowClose(object src, AutomationEventArgs e)
		{
			// Records a Close for a window seen during recording. The closed element can no longer
			// be queried, so the event's runtime ID is compared with the IDs stored by
			// UpdateRunTimePropertiesCollection; a window with no stored ID records nothing.
			WindowClosedEventArgs	windowEvent = (WindowClosedEventArgs) e;
			int WindowID = 0;
			string Operation="Close";
			string Value="";
			ActionNode nodeEvent;
			foreach(RunTimeProperties rtpc in RunTimePropertiesCollection){
				int[] runtimeid = windowEvent.GetRuntimeId();
				// Only the first two entries of the runtime IDs are compared, and the first match
				// wins.
				if ((rtpc.RunTimeID[0]==runtimeid[0])&&(rtpc.RunTimeID[1]==runtimeid[1])){
					WindowID = rtpc.WindowID;
					// As with other window steps, the element ID equals the window ID.
					nodeEvent = new ActionNode(WindowID,WindowID,Operation,Value);
					FormatActionNode(nodeEvent);
					asyncResult = BeginInvoke(eventDelegate, new object[]{nodeEvent});
					break;
				}
			}
		}
        //this is bit havyweight for testscript editor
		private AutomationElement GetTopLevelWindow(AutomationElement element)
		{
			// Returns the nearest ancestor, or the element itself, whose control type is Window;
			// with none it returns the topmost element reached before the walker runs out of
			// parents.
			TreeWalker walker = TreeWalker.ControlViewWalker;
			AutomationElement elementParent = element;
			AutomationElement node = element;
			while ((elementParent.Current.ControlType != ControlType.Window) && (node != null)) {
                elementParent = node;
				node = walker.GetParent(node);
			}
			return elementParent;
		}
		/// <summary>
		/// Parent in the control view, or null at the root.
		/// </summary>
		private AutomationElement GetParent(AutomationElement element)
		{
			TreeWalker walker = TreeWalker.ControlViewWalker;
			AutomationElement parentelement;
			parentelement = walker.GetParent(element);
			return parentelement;
		}
		/// <summary>
		/// True when the element's top-level ancestor, the last one below the desktop, is the
		/// recorded root window; elements in another top-level window give false.
		/// </summary>
		private bool IsElementUnderAUT (AutomationElement element)
		{
			TreeWalker walker = TreeWalker.ControlViewWalker;
			AutomationElement elementParent = element;
			AutomationElement node = element;
			while ((node != null) && (node != desktopElement)) {
				elementParent = node;
				node = walker.GetParent(node);
			}
			if (rootElement==elementParent)
				return true;
			else
				return false;
		}


		/// <summary>
		/// Starts playback of the nodes chosen by GetReadyToExecute on the window with the given
		/// handle; the run happens on a worker thread and this returns at once.
		/// </summary>
		public void StartExecuting(IntPtr windowHandle)
		{
			WindowHandle = windowHandle;
			if(IsHandleCreated) {
				// The tree is disabled only when there is a handle to post to.
				asyncResult= BeginInvoke(executeEventDelegate);
			}
			rootElement		= AutomationElement.FromHandle(windowHandle);
			// Wrapped once per run; ExecuteAction finds other elements beneath it.
			AUTUIElement = new UIElement(rootElement); 
			eventRecorder = new System.Threading.Thread(new ThreadStart(EventExecuteThread));
			eventRecorder.Start();
		}

		/// <summary>
		/// Thread body for playback: creates the report, runs the steps chosen by GetReadyToExecute
		/// and finishes with StopExecuting. The walk casts each child to ActionNode, so the walked
		/// node must hold only actions.
		/// </summary>
		private void EventExecuteThread()
		{		
			// The report name is built from the current 24-hour time with unpadded hour and minute,
			// down to the millisecond, so a script run by RunScript gets a report of its own.
			TestResultName = System.DateTime.Now.ToString("yyyy_MM_dd_H_m_ss_fff");
			// The report is created through the test suite manager under TestResultName and starts
			// with the script's name.
			testResult = new TestResult(testsuitemanager.CreateReport(TestResultName));
			testResult.WriteInitialDetails(TestScriptName);
			// Three shapes: a container chosen for both runs all its children, an action chosen
			// for both runs that action alone, and otherwise the children run from CurrentNode to
			// the last one.
			if ((ParentNode==CurrentNode)&&(ParentNode.GetType()!=typeof(ActionNode))){
				foreach (ActionNode actionNode in ParentNode.Nodes)
				{
					ExecuteAction(actionNode);
				}
			}
			else if ((ParentNode==CurrentNode)&&(ParentNode.GetType()==typeof(ActionNode)))
				ExecuteAction((ActionNode)CurrentNode);
			else if (ParentNode!=CurrentNode){
				// Steps before CurrentNode are passed over; from it on every later sibling runs.
				bool start=false;
				foreach (ActionNode actionNode in ParentNode.Nodes)
				{
					if (actionNode == CurrentNode)
						start=true;
					if (start)
						ExecuteAction(actionNode);
				}			
			}
			// Reached after the last step, including any branch or loop body run inside it.
			StopExecuting();
		}
		/// <summary>
		/// Saves the report, then, when there is a handle, posts the tree re-enable and
		/// ExecutionCompleted in that order.
		/// </summary>
		private void StopExecuting()
		{
			// Saving comes first, so the report is written before ExecutionCompleted reaches
			// listeners, and it is written even without a handle.
			testResult.Save();
			if(IsHandleCreated) {
				asyncResult=BeginInvoke(stopExecDelegate);
				BeginInvoke(onExecutionCompleted, new object[]{this,EventArgs.Empty});
			}
		}
		/// <summary>
		/// Runs the steps of the True branch when the check passed and of the False branch when it
		/// failed; only the first child of the matching type is used, and a missing branch runs
		/// nothing.
		/// </summary>
		private void ExecuteCheckActions(ActionNode actionNode, bool trueorfalse)
		{
			if (trueorfalse){
				foreach (TreeNode nd in actionNode.Nodes){
					if (nd.GetType()==typeof(TrueNode)){
						foreach (ActionNode subNodes in nd.Nodes)
						{
							ExecuteAction(subNodes);
						}
						break;
					}
				}
			}
			else{
				foreach (TreeNode nd in actionNode.Nodes){
					if (nd.GetType()==typeof(FalseNode)){
						foreach (ActionNode subNodes in nd.Nodes)
						{
							ExecuteAction(subNodes);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Runs the first LoopNode's steps count times in order. Example: a count of 3 with steps A
		/// and B runs A, B, A, B, A, B. A count of 0 or less runs nothing.
		/// </summary>
		private void DoLoop(ActionNode actionNode, int count)
		{
			foreach (LoopNode nd in actionNode.Nodes){
				if (nd.GetType()!=typeof(LoopNode))
					break;
				for(int i=0;i<count;i++){
					foreach (ActionNode subNodes in nd.Nodes)
					{
						ExecuteAction(subNodes);
					}//end foreach action nodes
				}//end loop
				break;
			}//end foreach loop nodes
		}

		/// <summary>
		/// Performs one step against the window under playback and writes a report line with its
		/// text, Passed or Failed and the element's last comment, then sleeps DelayPeriod. Check
		/// steps also run their matching branch and Loop steps run their body; an operation not
		/// listed leaves the result false and is reported as Failed.
		/// </summary>
		private void ExecuteAction(ActionNode actionNode)
		{		
			UIElement uiElement = new UIElement();
			bool result = false;
			string resultString="Failed";
			// ElementID 0 keeps a fresh UIElement for element-less steps, 1 uses the root window
			// wrapper, and any other ID is looked up in the element map and searched for under the
			// root window.
			if (actionNode.ElementID != 0){
				if (actionNode.ElementID == 1){
					uiElement = AUTUIElement;
				}
				else{
					uiElement = new UIElement(AUTUIElement.FindByUIElement(uiElements.ReturnUIElement(actionNode.WindowID, actionNode.ElementID)));				
				}
			}
            // Cleared so the report line carries only this step's comment.
            uiElement.LastComment = string.Empty;
			if (IsCheckOperation(actionNode.Operation)){
				if (actionNode.Operation == "CheckEnabled")
					result = uiElement.CheckEnabled();
				else if (actionNode.Operation == "CheckBoundingRectangle"){
                    System.Windows.Rect rect=new System.Windows.Rect();
					// A value Rect.Parse cannot read fails the check instead of stopping the run;
					// the numeric checks below do the same with double.Parse.
					try{
						rect = System.Windows.Rect.Parse(actionNode.Value);
						result = uiElement.CheckBoundingRectangle(rect);
					}catch(Exception){
						result = false;
					}
				}
				else if (actionNode.Operation == "CheckHeight"){
					double dValue=0;
					try{
						dValue = double.Parse(actionNode.Value);
						result = uiElement.CheckHeight(dValue);
					}catch(Exception){
						result = false;
					}
				}
				else if (actionNode.Operation == "CheckWidth"){
					double dValue=0;
					try{
						dValue = double.Parse(actionNode.Value);
						result = uiElement.CheckWidth(dValue);
					}catch(Exception){
						result = false;
					}
				}
				else if (actionNode.Operation == "CheckTop"){
					double dValue=0;
					try{
						dValue = double.Parse(actionNode.Value);
						result = uiElement.CheckTop(dValue);
					}catch(Exception){
						result = false;
					}
				}
				else if (actionNode.Operation == "CheckLeft"){
					double dValue=0;
					try{
						dValue = double.Parse(actionNode.Value);
						result = uiElement.CheckLeft(dValue);
					}catch(Exception){
						result = false;
					}
				}
				else if (actionNode.Operation == "CheckName")
					result = uiElement.CheckName(actionNode.Value);
				else if (actionNode.Operation == "CheckWindowState")
					result = uiElement.CheckWindowState(actionNode.Value);
				else if (actionNode.Operation == "CheckOffScreen")
					result = uiElement.CheckOffScreen();
				else if (actionNode.Operation == "CheckKeyboardFocus")
					result = uiElement.CheckKeyboardFocus();
				else if (actionNode.Operation == "CheckHelpText")
					result = uiElement.CheckHelpText(actionNode.Value);
				else if (actionNode.Operation == "CheckAcceleratorKey")
					result = uiElement.CheckAcceleratorKey(actionNode.Value);
				else if (actionNode.Operation == "CheckAccessKey")
					result = uiElement.CheckAccessKey(actionNode.Value);
				else if (actionNode.Operation == "CheckValue")
					result = uiElement.CheckValue(actionNode.Value);
				else if (actionNode.Operation == "CheckSubItem")
					result = uiElement.CheckSubItem(actionNode.Value);
				
				// The check's line is written and the delay taken before its branch runs, so the
				// report lists the check ahead of the steps it chose.
				if (result)
					resultString = "Passed";
				testResult.WriteTestCaseResult(actionNode.Text, resultString, uiElement.LastComment);
				Thread.Sleep(DelayPeriod);
				ExecuteCheckActions(actionNode, result);
				// The check is reported once, above; its branch steps report themselves.
				return;
			}//end: check
			else{
				if (actionNode.Operation == "Delay"){
					int milliseconds=0;
					try{
						// An unreadable delay becomes 0 milliseconds.
						milliseconds = int.Parse(actionNode.Value);
					}catch(Exception){
						milliseconds = 0;
					}
					result = uiElement.WaitFor(milliseconds);
				}
				else if (actionNode.Operation == "Loop"){
					int count=1;
					try{
						// An unreadable count runs the body once.
						count = int.Parse(actionNode.Value);
					}catch(Exception){
						count = 1;
					}
					DoLoop(actionNode,count);
					// Returns before the shared report lines, so the Loop step writes no line of
					// its own; only the steps inside it are reported.
					return;
				}
				else if (actionNode.Operation == "SaveScreenshot"){
					// The value is the file path handed to SaveScreenshot.
					result = uiElement.SaveScreenshot(actionNode.Value);
				}
                else if (actionNode.Operation == "RunScript")
                {
                    try
                    {
                        string testscriptfilename = actionNode.Value;
                        // An empty value runs nothing and still passes.
                        if (testscriptfilename != string.Empty)
                        {
                            // The nested script gets an editor of its own, sharing this run's
                            // manager and icons, and runs from its top on the same window handle.
                            TestScriptEditor nestedEditor = new TestScriptEditor();
                            nestedEditor.testsuitemanager = testsuitemanager;
                            nestedEditor.IconList = this.IconList;
                            nestedEditor.LoadFile(testscriptfilename);
                            nestedEditor.GetReadyToExecute(EXECUTEFROMTOP);
                            // StartExecuting returns once the nested run's thread has started, so
                            // this step passes without waiting for the nested steps or their
                            // outcome, which go to a report of their own.
                            nestedEditor.StartExecuting(WindowHandle);
                        }
                        result = true;
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                }
                else if (actionNode.Operation == "Pause")
                {
                    // Pause is left to UIElement, as Delay is left to WaitFor; both are called on
                    // this playback thread.
                    result = uiElement.Pause();
                }
				else if (actionNode.Operation == "SetFocus"){
					// Window steps act on the element chosen above, which for a window step is
					// found with its window ID used as element ID.
					result = uiElement.SetFocus();
				}
				else if (actionNode.Operation == "Close"){
					result = uiElement.Close();
				}
				else if (actionNode.Operation == "Maximize"){
					result = uiElement.SetWindowVisualState("Maximize");
				}
				else if (actionNode.Operation == "Restore"){
					result = uiElement.SetWindowVisualState("Restore");
				}
				else if (actionNode.Operation == "Minimize"){
					result = uiElement.SetWindowVisualState("Minimize");
				}
				else if (actionNode.Operation == "Move"){
					// Move values are "X,Y" as recorded. A value that cannot be parsed fails the step.
					try{
						System.Windows.Point p =  System.Windows.Point.Parse(actionNode.Value);
						result = uiElement.MoveWindow(p.X,p.Y);
					}catch(Exception){
						result = false;
					}
				}
				else if (actionNode.Operation == "Resize"){
					try{
						// Resize values are width,height as recorded and are read the same way as
						// Move.
						System.Windows.Point p =  System.Windows.Point.Parse(actionNode.Value);
						result = uiElement.ResizeWindow(p.X,p.Y);
					}catch(Exception){
						result = false;
					}
				}
				else if (actionNode.Operation == "Invoke"){
					result = uiElement.Invoke();
				}
				else if (actionNode.Operation == "Toggle"){
					// Only the value On toggles on; anything else toggles off.
					if (actionNode.Value=="On")
						result = uiElement.Toggle(true);
					else
						result = uiElement.Toggle(false);
				}
				else if (actionNode.Operation == "SetValue"){
					result = uiElement.SetValue(actionNode.Value);
				}
				else if (actionNode.Operation == "ExpandCollapse"){
					// Only the value Expand expands; anything else collapses.
					if (actionNode.Value=="Expand")
						result = uiElement.ExpandCollapse(true);
					else
						result = uiElement.ExpandCollapse(false);
				}
				else if (actionNode.Operation == "SelectItem"){
					result = uiElement.SelectItem(actionNode.Value);
				}
				else if (actionNode.Operation == "InvokeItem"){
					result = uiElement.InvokeItem(actionNode.Value);
				}
				else if (actionNode.Operation == "AddItemToSelection"){
					result = uiElement.AddItemToSelection(actionNode.Value);
				}
				else if (actionNode.Operation == "RemoveItemFromSelection"){
					result = uiElement.RemoveItemFromSelection(actionNode.Value);
				}
				else if (actionNode.Operation == "CheckItem"){
					result = uiElement.CheckItem(actionNode.Value);
				}
				else if (actionNode.Operation == "UnCheckItem"){
					result = uiElement.UnCheckItem(actionNode.Value);
				}
				else if (actionNode.Operation == "ScrollVertical"){
					try{
						// Vertical scrolling passes the percentage as the second argument with 0
						// as the first; horizontal scrolling below does the reverse.
						result = uiElement.Scroll(0, double.Parse(actionNode.Value));
					}catch(Exception){
						result = false;
					}
				}
				else if (actionNode.Operation == "ScrollHorizontal"){
					try{
						result = uiElement.Scroll(double.Parse(actionNode.Value), 0);
					}catch(Exception){
						result = false;
					}
				}
				else if (actionNode.Operation == "SelectText"){
					result = uiElement.SelectText(actionNode.Value);
				}
				else if (actionNode.Operation == "InvokeMenu"){
					// The value is the semicolon-separated menu path recorded by OnFocusChange.
					result = uiElement.InvokeMenu(actionNode.Value);
				}
				else if (actionNode.Operation == "SetRangeValue"){
					result = uiElement.SetRangeValue(actionNode.Value);
				}
				else if (actionNode.Operation == "Select"){
					result = uiElement.Select();
				}
				else if (actionNode.Operation == "SetText"){
					result = uiElement.SetText(actionNode.Value);
				}
				else if (actionNode.Operation == "SelectTab"){
					result = uiElement.SelectTab(actionNode.Value);
				}
				else if (actionNode.Operation == "ExpandTree"){
					result = uiElement.ExpandTree(actionNode.Value);
				}
				else if (actionNode.Operation == "CollapseTree"){
					result = uiElement.CollapseTree(actionNode.Value);
				}
			}//end else
			if (result)
				resultString = "Passed";
			testResult.WriteTestCaseResult(actionNode.Text, resultString, uiElement.LastComment);
			// The pause gives the target window time to react before the next step.
			Thread.Sleep(DelayPeriod);
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container; child controls such as the tree are disposed by the
			// base class.
			if( disposing ){
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
