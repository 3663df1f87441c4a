# With more arguments: puts an imported frame into the visualization (guid): a frame that references the visualizations
# named after the dialog without their library's name, with an action that opens the dialog (stands for an element of
# an older project; 070's own elements keep their references in visualization nodes, which nothing here makes). Like a
# real element it gives what the code generation asks of each element (the update then puts the visualization's code).
# With the guid alone: prints what each frame of the visualization references.
import sys, clr
clr.AddReference("_3S.ElreVia")
clr.AddReference("System.Drawing")
from System import Array, Guid, String
from System.Drawing import Rectangle
from System.Collections.Generic import List
from _3S.ElreVia.Core import SystemInstances
from _3S.ElreVia.VisualElem import (IVisualElemList, IVisualElem, IVisualElem24, IVisualFrameInfo3, ITypeNodeTree, ITypeNode,
    IInputEvent, IInputAction, IInputActionReferencesVisualizations, IInputConfiguration, IComplexInput)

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
    def Accept(self, visitor):
        pass

class OpenDialog(IInputAction, IInputActionReferencesVisualizations):
    def __init__(self, name):
        self.name = name
    ReferencedVisuNames = property(lambda self: Array[String]([self.name]))

class Event(IInputEvent):
    def __init__(self, action):
        self.action = action
    EventName = property(lambda self: "OnMouseClick")
    Actions = property(lambda self: Array[IInputAction]([self.action]))

class Inputs(IInputConfiguration):
    def __init__(self, events):
        self.events = events
    InputEvents = property(lambda self: self.events)
    ComplexInputs = property(lambda self: Array[IComplexInput]([]))
    StandardInputhandling = property(lambda self: False)

class ImportedFrame(IVisualElem24, IVisualFrameInfo3):
    def __init__(self, names, dialog):
        self.names, self.dialog, self.guid = Array[String](names), dialog, Guid.NewGuid()
    Identification = property(lambda self: self.guid)
    NestedElements = property(lambda self: None)
    Id = property(lambda self: 0)
    TypeName = property(lambda self: "VisuFbFrame")
    ElementName = property(lambda self: "Frame")
    def GetRect(self, rect, *args):
        rect.Value = Rectangle(10, 10, 200, 100)
    UserMgmtAccesRights = property(lambda self: None)
    def GetVisualElemMember(self, path, create=False, value=None):
        return None
    InputConfiguration = property(lambda self: Inputs(self.InputEvents))
    def GetInputConfiguration(self, tree):
        return self.InputConfiguration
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
