# With more arguments: puts an imported frame into the visualization (guid): a frame that references the visualizations
# named after the dialog without their library's name, with an action that opens the dialog (stands for an element of
# an older project; 070's own elements keep their references in visualization nodes, which nothing here makes).
# With the guid alone: prints what each frame of the visualization references.
import sys, clr
clr.AddReference("_3S.ElreVia")
from System import Array, Guid, String
from System.Collections.Generic import List
from _3S.ElreVia.Core import SystemInstances
from _3S.ElreVia.VisualElem import (IVisualElemList, IVisualElem, IVisualElem8, IVisualFrameInfo3, ITypeNodeTree, ITypeNode,
    IInputEvent, IInputAction, IInputActionReferencesVisualizations)

class Elements(IVisualElemList):
    def __init__(self, items):
        self.items = List[IVisualElem](items)
    Count = property(lambda self: self.items.Count)
    def __getitem__(self, index):
        return self.items[index]
    def GetEnumerator(self):
        return self.items.GetEnumerator()

class NoNodes(ITypeNodeTree):
    TypeNodes = property(lambda self: Array[ITypeNode]([]))

class OpenDialog(IInputAction, IInputActionReferencesVisualizations):
    def __init__(self, name):
        self.name = name
    ReferencedVisuNames = property(lambda self: Array[String]([self.name]))

class Event(IInputEvent):
    def __init__(self, action):
        self.action = action
    EventName = property(lambda self: "OnMouseClick")
    Actions = property(lambda self: Array[IInputAction]([self.action]))

class ImportedFrame(IVisualElem8, IVisualFrameInfo3):
    def __init__(self, names, dialog):
        self.names, self.dialog = Array[String](names), dialog
    IsFrame = property(lambda self: True)
    InstanceName = property(lambda self: "Frame")
    FrameInformation = property(lambda self: self)
    ContainedVisualizations = property(lambda self: self.names)
    def UpdateReferenceNames(self, names):
        self.names = names
    InputEvents = property(lambda self: Array[IInputEvent]([Event(OpenDialog(self.dialog))]))
    DescriptionTree = property(lambda self: NoNodes())

handle = SystemInstances.Engine.Projects.PrimaryProject.Handle
visu = Guid(sys.argv[1])
if len(sys.argv) > 2:
    mo = SystemInstances.ObjectMgr.GetObjectToModify(handle, visu)
    mo.Object.VisualElemList = Elements([ImportedFrame(sys.argv[3:], sys.argv[2])])
    SystemInstances.ObjectMgr.SetObject(mo, True, None)
mo = SystemInstances.ObjectMgr.GetObjectToRead(handle, visu)
for elem in mo.Object.VisualElemList:
    if elem.IsFrame:
        print("%s/%s references %s" % (mo.Name, elem.InstanceName, ", ".join(elem.FrameInformation.ContainedVisualizations)))
