/*
 * Shows a 3D actor model in a viewport and lets the user turn it, pan and zoom the camera, step
 * through LODs, play its vertex animation and save it. Model bytes reach Open through the
 * ActorData binding or a DataContext change, are read through a Vfs into a ModelActor, and
 * reloadModel then rebuilds the scene from that actor. MainModelGroup holds one GeometryModel3D
 * per material, in material order, and the animation tick relies on that order. The WinForms
 * RotationTimer spins the model through rotateQuat, while _dispatcherTimer only advances the
 * animation once Play starts it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using NeocronSuite.Core;
using NeocronSuite.Core.Messages;
using NeocronSuite.Plugins.ContentEditor.ActorViewer.ViewModel;
using NeocronSuite.Plugins.ContentEditor.ViewModels;

namespace NeocronSuite.Plugins.ContentEditor.ActorViewer
{
    /// <summary>
    /// Interaktionslogik für ActorViewer.xaml
    /// </summary>
    public partial class ActorViewer
    {

        /// <summary>
        /// Changes to this property go to ActorDataPropertyHasChanged, which opens only non-null
        /// data, so setting null keeps the current model on screen.
        /// </summary>
        public static readonly DependencyProperty ActorDataProperty = DependencyProperty.Register(
            "ActorData" ,
            typeof( IEnumerable<byte> ) ,
            typeof( ActorViewer ) ,
            new PropertyMetadata
            {
                PropertyChangedCallback = ActorDataPropertyHasChanged
            } );

        public IEnumerable<byte> ActorData
        {
            get
            {
                return ( IEnumerable<byte> )GetValue( ActorDataProperty );
            }
            set
            {
                SetValue( ActorDataProperty , value );
            }
        }


        /// <summary>
        /// WPF bindings set the value through SetValue and skip the CLR setter, so this property's
        /// callback is what keeps RotationTimer in step for bound values.
        /// </summary>
        public static readonly DependencyProperty AutoRotationEnabledProperty = DependencyProperty.Register(
            "AutoRotationEnabled" ,
            typeof( bool ) ,
            typeof( ActorViewer ) ,
            new PropertyMetadata
            {
                PropertyChangedCallback = AutoRotationPropertyHasChanged
            } );


        public bool AutoRotationEnabled
        {
            get
            {
                return ( bool )GetValue( AutoRotationEnabledProperty );
            }
            set
            {
                SetValue( AutoRotationEnabledProperty , value );
                // Repeats what AutoRotationPropertyHasChanged does, for callers that use the CLR
                // setter.
                RotationTimer.Enabled = value;
            }
        }

        private bool _showControls;
        /// <summary>
        /// Plain CLR property, not a dependency property; it toggles both control bars together.
        /// </summary>
        public bool ShowControls
        {
            get
            {
                return _showControls;
            }
            set
            {
                _showControls = value;
                if( value )
                {
                    SaveControlBar.Visibility = Visibility.Visible;
                    AnimationControlBar.Visibility = Visibility.Visible;
                }
                else
                {
                    SaveControlBar.Visibility = Visibility.Collapsed;
                    AnimationControlBar.Visibility = Visibility.Collapsed;
                }
            }
        }

        private bool _showMaterials = false;

        public bool ShowMaterials
        {
            get
            {
                return _showMaterials;
            }
            set
            {
                _showMaterials = value;
                if( value )
                {
                    MaterialBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    MaterialBorder.Visibility = Visibility.Collapsed;
                }

            }
        }

        /// <summary>
        /// The cast is guarded because the callback is registered for this type only, and
        /// e.NewValue is checked before it is unboxed to bool.
        /// </summary>
        private static void AutoRotationPropertyHasChanged( DependencyObject d , DependencyPropertyChangedEventArgs e )
        {
            var view = d as ActorViewer;
            if( view != null && e.NewValue != null )
            {
                view.RotationTimer.Enabled = (bool)e.NewValue;
            }
        }

        private static void ActorDataPropertyHasChanged( DependencyObject d , DependencyPropertyChangedEventArgs e )
        {
            var view = d as ActorViewer;
            if( view != null && e.NewValue != null )
            {
                view.Open((IEnumerable<byte>)e.NewValue);
            }
        }

        /// <summary>
        /// Drives the vertex animation; reloadModel sets its interval and handler, and only the
        /// Play button starts it.
        /// </summary>
        private readonly DispatcherTimer _dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Last mouse position in control coordinates; set on button down and after every drag
        /// step, so each drag step moves by the distance since the previous event.
        /// </summary>
        private Point pointOriginalLocation;
        /// <summary>
        /// Mouse rotation in degrees about X (Y field) and Y (X field); the % 360 in the drag code
        /// keeps each value between -360 and 360.
        /// </summary>
        private Vector3D _curRotation = new Vector3D( 0 , 0 , 0 );

        private ModelActor loadedActor;
        private bool animating;
        private int selectedMat = -1;
        private bool _autoRotationEnabled;

        /// <summary>
        /// Auto-rotation angle in degrees, advanced one degree per RotationTick.
        /// </summary>
        private int _currentAngleY;

        /// <summary>
        /// Ticks every 50 ms, which is about 20 degrees per second of auto-rotation.
        /// </summary>
        public System.Windows.Forms.Timer RotationTimer = new System.Windows.Forms.Timer();
        public ActorViewer()
        {
            InitializeComponent();
            // The model bytes come from the view model, and loading them opens the model.
            SetBinding(ActorDataProperty, nameof(ActorViewerViewModel.ModelData));
            DataContextChanged += ActorViewer_DataContextChanged;

            RotationTimer.Interval = 50;
            RotationTimer.Tick += RotationTick;
        }

        /// <summary>
        /// Builds the rotation from _currentAngleY alone, so while it runs it replaces any rotation
        /// made by dragging. Once the angle goes past 360 it wraps: at 361 the next tick resets it
        /// to 0 and then increments it to 1.
        /// </summary>
        private void RotationTick(object sender, EventArgs e)
        {
            if( !this.AutoRotationEnabled )
                return;

            if( _currentAngleY > 360 )
            {
                _currentAngleY = 0;
            }
            if( _currentAngleY < 0 )
            {
                _currentAngleY = 360;
            }
            _currentAngleY++;

            // A unit quaternion (sin(a/2), 0, 0, cos(a/2)) turns by a degrees about the X axis;
            // for 90 degrees both X and W are about 0.707. The second quaternion turns by the same
            // angle about Y, and their product applies both.
            var rotationQ = new Quaternion()
            {
                X = Math.Sin( DegreeToRadian( _currentAngleY ) / 2 ) ,
                Y = 0 ,
                Z = 0 ,
                W = Math.Cos( DegreeToRadian( _currentAngleY ) / 2 )
            };


            var rotationQ2 = new Quaternion()
            {
                X = 0 ,
                Y = Math.Sin( DegreeToRadian( _currentAngleY ) / 2 ) ,
                Z = 0 ,
                W = Math.Cos( DegreeToRadian( _currentAngleY ) / 2 )
            };
            rotateQuat.Quaternion = Quaternion.Multiply( rotationQ , rotationQ2 );
        }

        /// <summary>
        /// Opens the bound bytes again when the DataContext is replaced.
        /// </summary>
        private void ActorViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if( ActorData != null )
            {
                Open(ActorData);
            }
        }


        /// <summary>
        /// Block called on each tick of _DispatcherTimer.
        /// </summary>
        private void dispatcherTimer_Tick(object sender , EventArgs e)
        {
            try
            {
                // Each tick adds 0.01 and wraps at 15, so a loop is 1500 ticks, about 15 seconds
                // at the nominal 10 ms interval. If no actor is loaded, this access throws and the
                // catch below writes the exception to the console.
                loadedActor.AnimationTime += 0.01f;
                if( loadedActor.AnimationTime >= 15.0f )
                {
                    loadedActor.AnimationTime = 0;
                }
                // loadModel adds one child per material to MainModelGroup.
                for( int i = 0 ; i < loadedActor.MaterialCount ; i++ )
                {
                    var geometryModel = ( GeometryModel3D )MainModelGroup.Children[i];
                    var mesh = ( MeshGeometry3D )geometryModel.Geometry;
                    // Clearing Positions first makes the next assignment count as a change even if
                    // ModelVertices returns the same collection instance, so the mesh picks up the
                    // animated vertices.
                    mesh.Positions = null;
                    mesh.Positions = loadedActor.ModelVertices;
                    MainModelGroup.Children[i] = geometryModel;
                }
            }
            catch(Exception ex )
            {
                Console.WriteLine(ex);
            }
            
        }

        /// <summary>
        /// For example, 180 degrees gives π and 90 degrees gives π/2.
        /// </summary>
        private double DegreeToRadian( double angle )
        {
            return Math.PI * angle / 180.0;
        }


        private void myViewport_MouseMove( object sender , MouseEventArgs e )
        {
            // Holding both buttons pauses auto-rotation, and any other button state turns the
            // timer on again. RotationTick still returns early while AutoRotationEnabled is false.
            if( e.LeftButton == MouseButtonState.Pressed && e.RightButton == MouseButtonState.Pressed )
            {
                RotationTimer.Enabled = false;
            }
            else
            {
                RotationTimer.Enabled = true;
            }

            // Right mouse button dragging
            if( e.LeftButton != MouseButtonState.Pressed && e.RightButton == MouseButtonState.Pressed )
            {
                Mouse.OverrideCursor = Cursors.None;
                // Calculate the current mouse location
                Vector pointCurMouseLocation = Point.Subtract( e.GetPosition( this ) , pointOriginalLocation );
                // Accelerate camera motion
                if( ( Keyboard.Modifiers & ModifierKeys.Shift ) > 0 )
                {
                    pointCurMouseLocation.X = pointCurMouseLocation.X * 10;
                    pointCurMouseLocation.Y = pointCurMouseLocation.Y * 10;
                }
                // Move camera position according to changes in mouse location
                viewCamera.Position = new Point3D( viewCamera.Position.X - pointCurMouseLocation.X , viewCamera.Position.Y + pointCurMouseLocation.Y , viewCamera.Position.Z );

                pointOriginalLocation = e.GetPosition( this );
            }
            // Left mouse button dragging
            else if( e.LeftButton == MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed )
            {
                Mouse.OverrideCursor = Cursors.None;
                // Calculate the current mouse location
                Vector pointCurMouseLocation = Point.Subtract( e.GetPosition( this ) , pointOriginalLocation );
                // Accelerate camera motion
                if( ( Keyboard.Modifiers & ModifierKeys.Shift ) > 0 )
                {
                    pointCurMouseLocation.X = pointCurMouseLocation.X * 5;
                    pointCurMouseLocation.Y = pointCurMouseLocation.Y * 5;
                }
                // Rotate model according to changes in mouse location
                _curRotation.X = ( _curRotation.X + ( pointCurMouseLocation.Y ) ) % 360;
                _curRotation.Y = ( _curRotation.Y + ( pointCurMouseLocation.X ) ) % 360;

                var rotationQ = new Quaternion()
                {
                    X = Math.Sin(DegreeToRadian(_curRotation.X)/2) ,
                    Y = 0 ,
                    Z = 0 ,
                    W = Math.Cos(DegreeToRadian(_curRotation.X) / 2)
                };


                var rotationQ2 = new Quaternion()
                {
                    X = 0 ,
                    Y = Math.Sin(DegreeToRadian(_curRotation.Y) / 2) ,
                    Z = 0 ,
                    W = Math.Cos(DegreeToRadian(_curRotation.Y) / 2)
                };
                rotateQuat.Quaternion = Quaternion.Multiply(rotationQ, rotationQ2);

                pointOriginalLocation = e.GetPosition( this );
            }
            else
            {
                // With no drag in progress, the hidden cursor is set back to the arrow.
                if( Mouse.OverrideCursor != Cursors.Arrow ) Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        private void Window_MouseWheel( object sender , MouseWheelEventArgs e )
        {
            // A standard wheel notch of 120 gives 60 units, or 300 with Shift. Turning the wheel
            // away gives a positive delta and lowers Z, which moves the camera from its start at Z
            // 1000 toward the model.
            int delta = e.Delta / 2;
            // Accelerate camera zooming
            if( ( Keyboard.Modifiers & ModifierKeys.Shift ) > 0 )
            {
                delta = delta * 5;
            }
            // Zoom camera according to change in delta (how far the mouse wheel has turned)
            viewCamera.Position = new Point3D( viewCamera.Position.X , viewCamera.Position.Y , viewCamera.Position.Z - delta );
        }

        private void myViewport_MouseButtonDown( object sender , MouseButtonEventArgs e )
        {
            // Sets the start point so the first drag step measures from the click and not from an
            // older position.
            this.pointOriginalLocation = e.GetPosition( this );
        }

        /// <summary>
        /// Fills the material list and builds one mesh per material, with that material's
        /// triangles and texture. Rotation turns about the model's middle point.
        /// </summary>
        private void loadModel()
        {
            // Define materials and geometries.
            for( int i = 0 ; i < loadedActor.MaterialCount ; i++ )
            {
                // Each MaterialViewModel gets reloadModel, so an edit to that material can rebuild
                // the whole scene.
                MaterialList.Items.Add( new MaterialViewModel
                {
                    Index = i,
                    Actor = this.loadedActor,
                    ReloadAction = reloadModel
                } );
                var myGeometryModel = new GeometryModel3D();
                // All meshes share the actor's vertex and texture coordinate collections and
                // differ only in the triangle indices chosen for their material.
                myGeometryModel.Geometry = new MeshGeometry3D
                {
                    Positions = loadedActor.ModelVertices,
                    TriangleIndices = loadedActor.ModelTriangleIndices( i ),
                    TextureCoordinates = loadedActor.getModelTextureCoords,
                    
                };

                myGeometryModel.Material = new DiffuseMaterial( loadedActor.getMaterial( i ) );
                MainModelGroup.Children.Add( myGeometryModel );
            }
            // Centres rotateParent on the model's middle point so rotation turns the model in
            // place and does not swing it around the origin.
            var center = loadedActor.getModelMiddlePoint();
            rotateParent.CenterX = center.X;
            rotateParent.CenterY = center.Y;
            rotateParent.CenterZ = center.Z;
        }

        /// <summary>
        /// Remove models and geometries from the model group.
        /// </summary>
        private void clearModel()
        {
            MainModelGroup.Children.Clear();
        }

        /// <summary>
        /// Stops the animation, then clears both the scene and the material list before loadModel
        /// adds them again, otherwise every reload would add a second set of meshes and list items.
        /// The timer is not restarted, so Play must be pressed again.
        /// </summary>
        private void reloadModel()
        {
            var materialList = FindName( "MaterialList" ) as ListBox;
            _dispatcherTimer.Stop();
            clearModel();
            materialList.Items.Clear();
            // Both angles are zero here, so the product is the identity quaternion (0, 0, 0, 1)
            // and the model goes back to its unrotated pose.
            _curRotation = new Vector3D( 0 , 0 , 0 );
            var rotationQ = new Quaternion()
            {
                X = Math.Sin(DegreeToRadian(_curRotation.X) / 2) ,
                Y = 0 ,
                Z = 0 ,
                W = Math.Cos(DegreeToRadian(_curRotation.X) / 2)
            };


            var rotationQ2 = new Quaternion()
            {
                X = 0 ,
                Y = Math.Sin(DegreeToRadian(_curRotation.Y) / 2) ,
                Z = 0 ,
                W = Math.Cos(DegreeToRadian(_curRotation.Y) / 2)
            };
            rotateQuat.Quaternion = Quaternion.Multiply(rotationQ, rotationQ2);
            loadModel();
            loadedActor.AnimationTime = 0;
            // Removing the handler before adding it keeps exactly one subscription no matter how
            // often reloadModel runs.
            _dispatcherTimer.Tick -= new EventHandler(dispatcherTimer_Tick);
            _dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
        }

        /// <summary>
        /// A null argument is ignored. A Vfs that fails shows a message, and any exception is
        /// written to the console. loadedActor is replaced before isLoaded is checked, and only a
        /// loaded actor triggers reloadModel.
        /// </summary>
        public void Open(IEnumerable<byte> data)
        {
            if (data == null)
            {
                return;
            }
            try
            {
                // Another IEnumerable<byte> than a byte[] is copied into an array first.
                using (var ms = new MemoryStream(data as byte[] ?? data.ToArray()))
                {
                    var vfs = new Vfs(ms);
                    if (!vfs.isReady)
                    {
                        MessageBox.Show("VFS failed to load");
                        return;
                    }
                    loadedActor = new ModelActor(vfs);
                    if (loadedActor.isLoaded)
                    {
                        // Every open starts at LOD 0 with the camera 1000 units out on Z.
                        loadedActor.ModelLOD = 0;
                        InfoText.Text = "LOD : " + loadedActor.ModelLOD;
                        viewCamera.Position = new Point3D(0, 0, 1000);
                        reloadModel();
                    }
                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
            }
        }
        /// <summary>
        /// Same steps as the byte overload, but ModelActor reads the file itself, and a failed load
        /// shows the file name.
        /// </summary>
        public void Open(String filename)
        {
            if(filename == null)
            {
                return;
            }
            loadedActor = new ModelActor();
            loadedActor.load( filename );
            if( loadedActor.isLoaded )
            {
                loadedActor.ModelLOD = 0;
                InfoText.Text = "LOD : " + loadedActor.ModelLOD;
                viewCamera.Position = new Point3D( 0 , 0 , 1000 );
                reloadModel();
            }
            else
            {
                MessageBox.Show("Error loading " + filename);
            }
        }

        private void ButtonPlayAnimation_Click(object sender, RoutedEventArgs e)
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Start();
            }
        }

        private void ButtonPauseAnimation_Click(object sender, RoutedEventArgs e)
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Stop();
            }
        }

        private void Window_KeyUp( object sender , KeyEventArgs e )
        {
            try
            {
                // Page Up raises and Page Down lowers the LOD by one and then rebuilds the scene.
                // The LOD is not bounded here, and exceptions are swallowed, so InfoText can show
                // a new value even when reloadModel then fails.
                if( e.Key == Key.Prior )
                {
                    if( loadedActor != null && loadedActor.isLoaded )
                    {
                        loadedActor.ModelLOD++;
                        InfoText.Text = "LOD : " + loadedActor.ModelLOD;
                        reloadModel();
                    }
                }
                else if( e.Key == Key.Next )
                {
                    if( loadedActor != null && loadedActor.isLoaded )
                    {
                        loadedActor.ModelLOD--;
                        InfoText.Text = "LOD : " + loadedActor.ModelLOD;
                        reloadModel();
                    }
                }
            }
            catch( Exception )
            {
            }
        }

        private void materialList_MouseDoubleClick( object sender , MouseButtonEventArgs e )
        {
        }

        private void button_SaveAs_Click( object sender , RoutedEventArgs e )
        {

            // The first filter, .act, is selected by default.
            var sfd = new System.Windows.Forms.SaveFileDialog()
            {
                Filter = "Actor file (.act)|*.act|All Files (*.*)|*.*" ,
                FilterIndex = 1
            };
            // Without a loaded actor there is nothing to save, so no dialog is shown.
            if( loadedActor != null && sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                loadedActor.save( sfd.FileName );
            }
        }

        private void ButtonBase_SaveClick(object sender, RoutedEventArgs e)
        {
            // Saving goes to the host under the view model's file name, and does nothing without
            // an ActorViewerViewModel or before an actor is loaded.
            var viewModel = DataContext as ActorViewerViewModel;

            if (viewModel == null || loadedActor == null)
            {
                return;
            }

            // The actor is serialized and sent to the host as a write request under the view
            // model's FileName, so the host writes the file, not this control.
            var actorData = loadedActor.GetActorData();

            var message = new FileIoMessage()
            {
                Type = Contracts.PluginEnums.PluginMessageType.FileIo,
                FileName = viewModel.FileName,
                Data = actorData,
                Action = IoActionType.Write
            };

            Statics.HostCommunicationManager.RequestAction(message);
        }
    }
}
