/*
 * Renders a decoded picture into a shared Direct3D 11 texture that a WPF Image shows, moving its
 * pixels by a list of triangles whose texture coordinates stay at the start shape while their
 * positions move toward the end shape. The constructor fixes the pixel size, then creates the
 * shaders, buffers, textures and render target in a set order, and finally hooks into WPF's
 * per-frame callback. Public calls (UpdateTriangles, Animate, OpacitySecondary) only set state and
 * draw at once; the per-frame callback redraws only while something changed or an animation runs.
 * All instances share one static device, immediate context and shader bytecode. A separate static
 * helper places dots and perpendicular tick marks on a Canvas.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;

using SharpDX;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System.IO;
using System.Reflection;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.Diagnostics;
using Zenvidor.Panacea.Gioconda.Commons;

using Buffer = SharpDX.Direct3D11.Buffer;
using Color = SharpDX.Color;
using Device = SharpDX.Direct3D11.Device;
using Matrix = SharpDX.Matrix;
using Point = System.Windows.Point;
using Viewport = SharpDX.Viewport;

namespace Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls
{
    /// <summary>
    /// Drawing state sits on the shared immediate context, so Render rebinds this instance's
    /// shaders, buffers, textures, viewport and targets before every draw.
    /// </summary>
    public sealed class WarpingDX11Image : System.Windows.Controls.Image, IDisposable
    {
        public bool PreventDispose { get; set; }

        /// <summary>
        /// Compiled once in the static constructor and used by every instance to build its own
        /// shader objects and input layout.
        /// </summary>
        static SharpDX.D3DCompiler.CompilationResult VertexShaderByteCode;
        static SharpDX.D3DCompiler.CompilationResult PixelShaderByteCode;

        private Texture2D RenderTarget3D11;
        /// <summary>
        /// Device and context are static and are skipped by Dispose, so they stay alive for the
        /// whole process whatever happens to individual controls.
        /// </summary>
        static Device _device;
        static DeviceContext _context;
        internal DepthStencilView _depthStencilViewRef;
        internal RenderTargetView _renderTargetViewRef;
        VertexShader vertexShader;
        static Factory factory;
        PixelShader pixelShader;
        Buffer vertices;
        InputLayout inputLayout;
        Stopwatch _renderTimer;
        D3DX11ImageSource _d3Dx11ImageSource;
        /// <summary>
        /// Kept as encoded file bytes because GetSamplerTexture loads the GPU textures from them
        /// after the constructor has run.
        /// </summary>
        byte[] _originalImage;
        byte[] _upperImage;

        /// <summary>
        /// Set whenever triangles, opacity or the render target change; Render clears it after a
        /// draw, so an idle control skips redrawing.
        /// </summary>
        bool _changed = true;
        /// <summary>
        /// Animation progress from 0 to 1, where 1 means the end shape is drawn directly and no
        /// animation is running.
        /// </summary>
        double _animate = 1;

        /// <summary>
        /// The vertex shader entry is "VS" and the pixel shader entry is "PShader", both compiled
        /// for shader model 4.0 from the same resource bytes; the device is created on the first
        /// adapter the DXGI factory lists.
        /// </summary>
        static WarpingDX11Image()
        {
            byte[] shaderSource = D3DX11ImageSource.GetBytesFromResource("NavigationControls/Warping.fx");

            VertexShaderByteCode = SharpDX.D3DCompiler.ShaderBytecode.Compile(shaderSource, "VS", "vs_4_0");
            PixelShaderByteCode = SharpDX.D3DCompiler.ShaderBytecode.Compile(shaderSource, "PShader", "ps_4_0");
            factory = new Factory1();
            _device = new Device(factory.Adapters[0]);
            _context = _device.ImmediateContext;
        }

        private void ResetPixelShader()
        {
            PixelShaderByteCode = SharpDX.D3DCompiler.ShaderBytecode.Compile(D3DX11ImageSource.GetBytesFromResource("NavigationControls/Warping.fx"),"PShader", "ps_4_0");
            VertexShaderByteCode = SharpDX.D3DCompiler.ShaderBytecode.Compile(D3DX11ImageSource.GetBytesFromResource("NavigationControls/Warping.fx"), "VS", "vs_4_0");
            pixelShader = new PixelShader(_device, PixelShaderByteCode);
            _context.PixelShader.Set(pixelShader);
            _context.VertexShader.Set(vertexShader);
        }

        /// <summary>
        /// A null first image makes the constructor return at once, leaving the control with no
        /// source, timer or GPU resources; only a non-null image starts rendering.
        /// </summary>
        public WarpingDX11Image(byte[] originalImage = null, byte[] upperImage = null, double opacity = 0)
        {
            if (originalImage == null)
            {
                return;
            }
            _d3Dx11ImageSource = new D3DX11ImageSource();
            this.Source = _d3Dx11ImageSource;

            // Decodes the image only to read its aspect ratio; the longer side becomes 1000 pixels
            // and the shorter one is scaled and truncated, so 3000x2000 gives 1000x666 and
            // 1500x3000 gives 500x1000.
            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream(originalImage))
            {
                System.Drawing.Image im_of_very_big_size = System.Drawing.Image.FromStream(memStream, true, false);
                double dMaxSize = 1000;
                if (im_of_very_big_size.Width > im_of_very_big_size.Height)
                {
                    _pixelWidth = (int)dMaxSize;
                    _pixelHeight =(int)((im_of_very_big_size.Height / (double)im_of_very_big_size.Width)*dMaxSize);
                }
                else
                {
                    _pixelHeight = (int)dMaxSize;
                    _pixelWidth = (int)((im_of_very_big_size.Width / (double)im_of_very_big_size.Height) * dMaxSize);
                }
                im_of_very_big_size.Dispose();
            }
            _opacitySecondary = (float)opacity;
            _originalImage = originalImage;
            _upperImage = upperImage;
            _renderTimer = new Stopwatch();
            // Set-up runs here in the constructor rather than on WPF's Loaded event, so the GPU
            // resources exist before the control joins any visual tree.
            this.Image_Loaded(null, null);
            this.Unloaded += new RoutedEventHandler(MorphingDX11Image_Unloaded);

        }

        void MorphingDX11Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        bool _isloaded = false;
        /// <summary>
        /// StartD3D11 must come before SetRenderTarget because it creates the depth-stencil view
        /// that SetRenderTarget binds together with the new render target.
        /// </summary>
        private void Image_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag makes any later call a no-op, so resources are never created twice for one
            // control.
            if (_isloaded) return;
            _isloaded = true;
            
            if (IsInDesignMode) return;
            StartD3D11();
            SetImageSource();
            SetRenderTarget();
            StartRendering();
            this.SizeChanged += new SizeChangedEventHandler(MorphingDX11Image_SizeChanged);
        }

        /// <summary>
        /// Creates a texture that can be both drawn to and sampled, sized to the decoded picture's
        /// pixel size rather than the control's layout size, and hands it to the image source.
        /// </summary>
        void SetRenderTarget()
        {
            _changed = true;
            int actualWidth = (int)this.ActualWidth;
            int actualHeight = (int)this.ActualHeight;
            
                // The render target, the viewport and the depth buffer all use _pixelWidth by
                // _pixelHeight, which keeps their sizes equal as the bound depth-stencil view
                // requires.
                actualWidth = _pixelWidth;
                actualHeight = _pixelHeight;
            

            _context.Rasterizer.SetViewport(new Viewport(0, 0, actualWidth, actualHeight, 0.0f, 1.0f));

            var renderTargetDesc = new Texture2DDescription()
            {
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                Format = Format.B8G8R8A8_UNorm,
                Width = actualWidth,
                Height = actualHeight,
                MipLevels = 1,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                OptionFlags = ResourceOptionFlags.Shared,
                CpuAccessFlags = CpuAccessFlags.None,
                ArraySize = 1
            };


            // Any earlier target and its view are released before being replaced, so calling this
            // again only swaps in fresh GPU objects.
            if (RenderTarget3D11 != null)
            {
                RenderTarget3D11.Dispose();
            }
            RenderTarget3D11 = new Texture2D(_device, renderTargetDesc);

            if (_renderTargetViewRef != null)
            {
                _renderTargetViewRef.Dispose();
            }

            _renderTargetViewRef = new RenderTargetView(_device, RenderTarget3D11);
            _context.OutputMerger.SetTargets(_depthStencilViewRef, _renderTargetViewRef);
            _d3Dx11ImageSource.SetRenderTargetDX11(RenderTarget3D11);
            this.Source = _d3Dx11ImageSource;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
        }

        
        Buffer vertexShaderConstantBuffer;
        Buffer pixelShaderConstantBuffer;

        int _pixelWidth;
        int _pixelHeight;

        /// <summary>
        /// Builds this instance's shaders, vertex buffer and constant buffers, loads the textures
        /// through GetSamplerTexture, binds everything to the shared context and uploads a fixed
        /// view-projection matrix.
        /// </summary>
        private void StartD3D11()
        {
            vertexShader = new VertexShader(_device, VertexShaderByteCode);
            pixelShader = new PixelShader(_device, PixelShaderByteCode);

            // Each vertex is a 16-byte float4 position followed by an 8-byte float2 texture
            // coordinate, so the stride used below is 24 bytes.
            inputLayout = new InputLayout(_device, ShaderSignature.GetInputSignature(VertexShaderByteCode), new[]
            {
                new InputElement("POSITION", 0, SharpDX.DXGI.Format.R32G32B32A32_Float, 0, 0),
                new InputElement("TEXCOORD", 0, SharpDX.DXGI.Format.R32G32_Float, 16, 0)
            });
            
            // A dynamic buffer of 24 * MaxVectorSize bytes, which is 96000 bytes for 4000
            // vertices; every frame rewrites it whole with WriteDiscard.
            vertices = new Buffer(_device, (Utilities.SizeOf<Vector4>() + Utilities.SizeOf<Vector2>()) * MaxVectorSize,
                ResourceUsage.Dynamic, BindFlags.VertexBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, Utilities.SizeOf<Vector4>() + Utilities.SizeOf<Vector2>());

            // Holds one 4x4 matrix for the vertex shader in slot 0; it is filled once with
            // UpdateSubresource and never changes.
            vertexShaderConstantBuffer = new Buffer(_device, Utilities.SizeOf<Matrix>(), ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
            
            // A 16-byte buffer for the pixel shader in slot 1; Render writes the secondary opacity
            // into its w component each frame.
            pixelShaderConstantBuffer = new Buffer(_device, Utilities.SizeOf<Vector4>(), ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, Utilities.SizeOf<Vector4>());

       
            GetSamplerTexture();
            
            // Configure the Input Assembler portion of the pipeline with the vertex data

            BindPipelineState();
            // The camera sits 3.41583 units from the z = -1 plane where vertices lie, that is
            // 2.41583 away; with a 45-degree field of view the half-height seen there is 2.41583 *
            // tan(22.5°) ≈ 1.0007, so clip coordinates from -1 to 1 fill nearly the whole square
            // viewport.
            var view = Matrix.LookAtLH(new Vector3(0, 0, -3.41583f), new Vector3(0, 0, 0), Vector3.UnitY);
            // The near plane at 2 lies in front of the vertex plane at distance 2.41583, so no
            // triangle is clipped away.
            var projection = Matrix.PerspectiveFovLH((float)Math.PI / 4.0f, 1, 2, 100.0f);
            var viewProjection = Matrix.Multiply(view, projection);
            // Update the view matrix in the constant buffer
            var viewProj = viewProjection;
            // Transposed before upload because HLSL packs constant-buffer matrices in column-major
            // order by default.
            viewProj.Transpose();

            _context.UpdateSubresource(ref viewProj, vertexShaderConstantBuffer);
        }

        private void SetImageSource()
        {
            _d3Dx11ImageSource.IsFrontBufferAvailableChanged += OnIsFrontBufferAvailableChanged;
        }

        /// <summary>
        /// The running stopwatch doubles as the "subscribed" flag, so a second call never attaches
        /// OnRendering twice.
        /// </summary>
        private void StartRendering()
        {
            if (_renderTimer.IsRunning) return;
            CompositionTarget.Rendering += OnRendering;
            _renderTimer.Start();
        }

        private void StopRendering()
        {
            // When the constructor returned early the timer is null, so the handler removal still
            // runs, which does nothing for a handler that was never attached.
            if (_renderTimer != null && !_renderTimer.IsRunning) return;
            CompositionTarget.Rendering -= OnRendering;
            if (_renderTimer != null)
            {
                _renderTimer.Stop();
            }
        }

        /// <summary>
        /// Runs on every WPF frame while subscribed, and also directly from the public setters so a
        /// change shows up at once; the image source is invalidated even when Render skipped
        /// drawing.
        /// </summary>
        private void OnRendering(object sender, EventArgs e)
        {
            if (_renderTimer == null || !_renderTimer.IsRunning) return;
            Render(_renderTimer.Elapsed);
            _d3Dx11ImageSource.InvalidateD3DImage();
        }

        /// <summary>
        /// Binds this instance's input layout, vertex buffer, shaders and their constant buffers on
        /// the shared context.
        /// </summary>
        private void BindPipelineState()
        {
            _context.InputAssembler.InputLayout = inputLayout;
            _context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            _context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(vertices, Utilities.SizeOf<Vector4>() + Utilities.SizeOf<Vector2>(), 0));
            _context.VertexShader.SetConstantBuffer(0, vertexShaderConstantBuffer);
            _context.VertexShader.Set(vertexShader);
            _context.PixelShader.SetConstantBuffer(1, pixelShaderConstantBuffer);
            _context.PixelShader.Set(pixelShader);
        }

        private void Render(TimeSpan sceneTime)
        {
            // With nothing changed and no animation running, the previous frame is left in the
            // texture.
            if (!_changed && _animate == 1) return;
            if (_context == null) return;
            BindPipelineState();
            _context.PixelShader.SetShaderResource(0, _textureView);
            _context.PixelShader.SetShaderResource(1, _textureViewUpper);
            _context.Rasterizer.SetViewport(new Viewport(0, 0, _pixelWidth, _pixelHeight, 0.0f, 1.0f));
            _context.OutputMerger.SetTargets(_depthStencilViewRef, _renderTargetViewRef);
            _context.ClearDepthStencilView(_depthStencilViewRef, DepthStencilClearFlags.Depth, 1.0f, 0);
            _context.ClearRenderTargetView(_renderTargetViewRef, Color.Black);


            DataStream pixelStream;
            // WriteDiscard hands back fresh memory, so the whole 16-byte value must be written
            // each time; only w carries data.
            _context.MapSubresource(pixelShaderConstantBuffer, MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None, out pixelStream);
            pixelStream.Write(new Vector4(0, 0, 0, _opacitySecondary));
            _context.UnmapSubresource(pixelShaderConstantBuffer, 0);
            DataStream vertexStream;

       


                 _context.MapSubresource(vertices, MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None, out vertexStream);

           

         
                 // Progress is elapsed time since Animate was called divided by the requested
                 // duration: with a start at 1000 ms and a 500 ms duration, a frame at 1250 ms
                 // gives 0.5.
                 if (_animate != 1)
                 {
                     var actualMiliseconds = _renderTimer.ElapsedMilliseconds;
                    _animate = (actualMiliseconds - _startMiliseconds) / (double)_animationTotalMiliseconds;
                     // Past the end the value is clamped to 1, and a zero duration gives NaN (0/0)
                     // or infinity, both treated as finished, so a zero-length animation jumps
                     // straight to the end shape.
                     if (_animate > 1 || double.IsNaN(_animate))
                     {
                         _animate = 1;
                     }
                 }
                
             
                 // Writes three vertices per triangle; _triangles.Length * 3 must stay within
                 // MaxVectorSize, which allows at most 1333 triangles.
                 for (int i = 0; i < _triangles.Length; i++)
                 {
                     TriangleComplex triangle = _triangles[i];
                     // Once finished, positions are the stored end points and texture coordinates
                     // the start points, so the picture appears warped onto the end mesh.
                     if (_animate == 1)
                     {
                         vertexStream.Write(new Vector4(triangle.EndVertex1.X, triangle.EndVertex1.Y, -1, 1));
                         vertexStream.Write(new Vector2((float)triangle.InitVertex1.X, (float)triangle.InitVertex1.Y));

                         vertexStream.Write(new Vector4(triangle.EndVertex2.X, triangle.EndVertex2.Y, -1, 1));
                         vertexStream.Write(new Vector2((float)triangle.InitVertex2.X, (float)triangle.InitVertex2.Y));

                         vertexStream.Write(new Vector4(triangle.EndVertex3.X, triangle.EndVertex3.Y, -1, 1));
                         vertexStream.Write(new Vector2((float)triangle.InitVertex3.X, (float)triangle.InitVertex3.Y));
                     }
                     else if (i > _triangles.Length - 3)
                     {
                         float x = (float)(triangle.InitVertex1.X * 2 - 1);
                         float y = -(float)(triangle.InitVertex1.Y * 2 - 1);

                         var direction = new System.Windows.Vector(triangle.EndVertex1.X - x, triangle.EndVertex1.Y - y) * _animate;
                         vertexStream.Write(new Vector4(x + (float)direction.X, y + (float)direction.Y, -1, 1));
                         vertexStream.Write(new Vector2((float)triangle.InitVertex1.X, (float)triangle.InitVertex1.Y));

                         x = (float)(triangle.InitVertex2.X * 2 - 1);
                         y = -(float)(triangle.InitVertex2.Y * 2 - 1);

                         direction = new System.Windows.Vector(triangle.EndVertex2.X - x, triangle.EndVertex2.Y - y) * _animate;
                         vertexStream.Write(new Vector4(x + (float)direction.X, y + (float)direction.Y, -1, 1));
                         vertexStream.Write(new Vector2((float)triangle.InitVertex2.X, (float)triangle.InitVertex2.Y));

                         x = (float)(triangle.InitVertex3.X * 2 - 1);
                         y = -(float)(triangle.InitVertex3.Y * 2 - 1);

                         direction = new System.Windows.Vector(triangle.EndVertex3.X - x, triangle.EndVertex3.Y - y) * _animate;
                         vertexStream.Write(new Vector4(x + (float)direction.X, y + (float)direction.Y, -1, 1));
                         vertexStream.Write(new Vector2((float)triangle.InitVertex3.X, (float)triangle.InitVertex3.Y));
                     }
                     else
                     {
                         // The start point is stored in 0..1 texture space with y down; doubling
                         // it, subtracting 1 and negating y puts it in the same clip space as the
                         // end point, so (0.25, 0.25) becomes (-0.5, 0.5).
                         float x = (float)(triangle.InitVertex1.X * 2 - 1);
                         float y = -(float)(triangle.InitVertex1.Y * 2 - 1);

                         // The vertex moves along the start-to-end vector scaled by progress: from
                         // (-0.5, 0.5) toward (0, 0) at 0.5 it lands at (-0.25, 0.25), while its
                         // texture coordinate stays at the start point.
                         var direction = new System.Windows.Vector(triangle.EndVertex1.X - x, triangle.EndVertex1.Y - y) * _animate;
                         vertexStream.Write(new Vector4(x + (float)direction.X, y + (float)direction.Y, -1, 1));
                         vertexStream.Write(new Vector2((float)triangle.InitVertex1.X, (float)triangle.InitVertex1.Y));

                         x = (float)(triangle.InitVertex2.X * 2 - 1);
                         y = -(float)(triangle.InitVertex2.Y * 2 - 1);

                         direction = new System.Windows.Vector(triangle.EndVertex2.X - x, triangle.EndVertex2.Y - y) * _animate;
                         vertexStream.Write(new Vector4(x + (float)direction.X, y + (float)direction.Y, -1, 1));
                         vertexStream.Write(new Vector2((float)triangle.InitVertex2.X, (float)triangle.InitVertex2.Y));

                         x = (float)(triangle.InitVertex3.X * 2 - 1);
                         y = -(float)(triangle.InitVertex3.Y * 2 - 1);

                         direction = new System.Windows.Vector(triangle.EndVertex3.X - x, triangle.EndVertex3.Y - y) * _animate;
                         vertexStream.Write(new Vector4(x + (float)direction.X, y + (float)direction.Y, -1, 1));
                         vertexStream.Write(new Vector2((float)triangle.InitVertex3.X, (float)triangle.InitVertex3.Y));
                     }                 
             }

            // Cleared before the draw, so only a new change or a running animation causes another
            // redraw.
            _changed = false;
            _context.UnmapSubresource(vertices, 0);
            // Three vertices per triangle, drawn as an independent triangle list starting at
            // vertex 0.
            _context.Draw(_triangles.Length*3, 0);
            _context.Flush();
        }

        long _startMiliseconds;
        long _animationTotalMiliseconds;
       
        /// <summary>
        /// Restarts progress at 0 from the timer's current reading and draws the first frame at
        /// once; later frames come from the per-frame callback until progress reaches 1.
        /// </summary>
        public void Animate(int animationTotalMiliseconds)
        {
            _animate = 0;
            _startMiliseconds = _renderTimer.ElapsedMilliseconds;
            _animationTotalMiliseconds = animationTotalMiliseconds;
            OnRendering(null,null);
           
        }


        float _opacitySecondary;

        /// <summary>
        /// Write-only; the value is narrowed to float and reaches the pixel shader as the w
        /// component of its slot-1 constant on the next draw, which happens at once.
        /// </summary>
        public double OpacitySecondary
        {
            set
            {
                _opacitySecondary = (float)value;
                _changed = true;
                OnRendering(null, null);
                 
            }
        }
   

        Texture2D _texture;
        ShaderResourceView _textureView;
        Texture2D _depthBuffer;
        public Color4 ClearColor = Color.Black;

        Texture2D _textureUpper;
        ShaderResourceView _textureViewUpper;

        /// <summary>
        /// The array is kept by reference, not copied, and the next draw reads it, so changing its
        /// elements afterward shows on the next redraw.
        /// </summary>
        public void UpdateTriangles(TriangleComplex[] triangles)
        {
            _triangles = triangles;

          
            _changed = true;
            OnRendering(null, null);
        }

        /// <summary>
        /// Starts empty so a draw before the first UpdateTriangles draws zero vertices.
        /// </summary>
        TriangleComplex[] _triangles=new TriangleComplex[0];

        /// <summary>
        /// Creates the depth buffer and view, loads the first picture into texture slot 0 with
        /// sampler 0, and loads the second picture into slot 1 with sampler 1 only when one was
        /// given.
        /// </summary>
        private void GetSamplerTexture()
        {
            // Earlier depth and texture objects are disposed before being recreated, so a second
            // call replaces rather than duplicates them.
            if (_depthBuffer != null)
            {
                _depthBuffer.Dispose();
                _depthStencilViewRef.Dispose();
            }
            
            _depthBuffer = new Texture2D(_device, new Texture2DDescription()
            {
                Format = SharpDX.DXGI.Format.D32_Float_S8X24_UInt,
                ArraySize = 1,
                MipLevels = 1,
                Width = _pixelWidth,
                Height = _pixelHeight,
                SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.DepthStencil,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });
     
            _depthStencilViewRef = new DepthStencilView(_device, _depthBuffer);

            if (_texture != null)
            {
                _texture.Dispose();
                _textureView.Dispose();
            }


            // Loaded from the same encoded bytes the constructor measured; the texture keeps the
            // file's own resolution, independent of the 1000-pixel render size.
            _texture = TextureLoader.FromMemory(_device,  _originalImage);
            _textureView = new ShaderResourceView(_device, _texture);
            // Clamp addressing means texture coordinates outside 0..1 repeat the edge pixels
            // instead of wrapping around.
            var sampler0 = new SamplerState(_device, new SamplerStateDescription()
            {
                Filter = SharpDX.Direct3D11.Filter.ComparisonAnisotropic,
                AddressU = SharpDX.Direct3D11.TextureAddressMode.Clamp,
                AddressV = SharpDX.Direct3D11.TextureAddressMode.Clamp,
                AddressW = SharpDX.Direct3D11.TextureAddressMode.Clamp,
                BorderColor = Color.Black,
                ComparisonFunction = Comparison.Never,
                MaximumAnisotropy = 1,
                MipLodBias = 0,
                MinimumLod = 0,
                MaximumLod = 16,
            });
            _context.PixelShader.SetSampler(0, sampler0);
            _context.PixelShader.SetShaderResource(0, _textureView);
            // Without a second picture, slot 1 is left unbound and only the opacity constant is
            // still written each frame.
            if (_upperImage != null)
            {
                if (_textureUpper != null)
                {
                    _textureUpper.Dispose();
                    _textureViewUpper.Dispose();
                }
                _textureUpper = TextureLoader.FromMemory(_device, _upperImage);
                _textureViewUpper = new ShaderResourceView(_device, _textureUpper);
                var sampler = new SamplerState(_device, new SamplerStateDescription()
                {
                    Filter = SharpDX.Direct3D11.Filter.ComparisonAnisotropic,
                    AddressU = SharpDX.Direct3D11.TextureAddressMode.Clamp,
                    AddressV = SharpDX.Direct3D11.TextureAddressMode.Clamp,
                    AddressW = SharpDX.Direct3D11.TextureAddressMode.Clamp,
                    BorderColor = Color.Black,
                    ComparisonFunction = Comparison.Never,
                    MaximumAnisotropy = 1,
                    MipLodBias = 0,
                    MinimumLod = 0,
                    MaximumLod = 16,
                });
                _context.PixelShader.SetSampler(1, sampler);
                _context.PixelShader.SetShaderResource(1, _textureViewUpper);
            }
        }

        /// <summary>
        /// Rendering pauses while the front buffer is unavailable and resumes when it returns;
        /// StartRendering's running check stops a double subscription.
        /// </summary>
        private void OnIsFrontBufferAvailableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_d3Dx11ImageSource != null && _d3Dx11ImageSource.IsFrontBufferAvailable)
            {
                StartRendering();
            }
            else
            {
                StopRendering();
            }
        }

        public static bool IsInDesignMode
        {
            get
            {
                var prop = DesignerProperties.IsInDesignModeProperty;
                // Reads the default value registered for FrameworkElement instead of a per-element
                // value, so it needs no instance and can be a static property.
                var isDesignMode = (bool)DependencyPropertyDescriptor.FromProperty(prop, typeof(FrameworkElement)).Metadata.DefaultValue;
                return isDesignMode;
            }
        }


        /// <summary>
        /// One triangle of the warp mesh: start points are kept as 0..1 texture coordinates and end
        /// points as -1..1 clip coordinates.
        /// </summary>
        public class TriangleComplex
        {
            public System.Drawing.PointF InitVertex1;
            public System.Drawing.PointF InitVertex2;
            public System.Drawing.PointF InitVertex3;
            public System.Drawing.PointF EndVertex1;
            public System.Drawing.PointF EndVertex2;
            public System.Drawing.PointF EndVertex3;
            /// <summary>
            /// With a 800x600 viewport, the point (200, 150) gives x = 0.25 * 2 - 1 = -0.5 and y =
            /// -(0.25 * 2 - 1) = 0.5, with y flipped so that up is positive.
            /// </summary>
            private System.Drawing.PointF ConvertEnd(System.Windows.Point endVertex)
            {
                return new System.Drawing.PointF((float)((endVertex.X / ViewPortWidth) * 2 - 1), -(float)((endVertex.Y / ViewPortHeight) * 2 - 1));
            }

            /// <summary>
            /// The same point (200, 150) in a 800x600 viewport gives (0.25, 0.25), with y still
            /// pointing down as texture coordinates expect.
            /// </summary>
            private System.Drawing.PointF ConvertInit(System.Windows.Point initVertex)
            {
                return new System.Drawing.PointF((float)(initVertex.X / ViewPortWidth), (float)(initVertex.Y/ViewPortHeight));
            }
            /// <summary>
            /// Shared by every triangle and left at 0 by default, so they must be set to the
            /// viewport size before any triangle is built; otherwise the divisions give infinite or
            /// NaN coordinates.
            /// </summary>
            public static double ViewPortWidth = 0;
            public static double ViewPortHeight = 0;
            /// <summary>
            /// The conversion happens once, here in the constructor, so later changes to
            /// ViewPortWidth or ViewPortHeight do not affect triangles already built.
            /// </summary>
            public TriangleComplex(Point initVertex1, Point initVertex2, Point initVertex3, Point endVertex1, Point endVertex2, Point endVertex3)
            {
                InitVertex1 = ConvertInit(initVertex1);
                InitVertex2 = ConvertInit(initVertex2);
                InitVertex3 = ConvertInit(initVertex3);
                EndVertex1 = ConvertEnd(endVertex1);
                EndVertex2 = ConvertEnd(endVertex2);
                EndVertex3 = ConvertEnd(endVertex3);
            }
            
        }

        private void MorphingDX11Image_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Climbs the logical Parent chain and returns true only if it reaches a Window; a control
        /// not yet in a window, or reachable only through a non-FrameworkElement, gives false.
        /// </summary>
        private bool IsLinkedToWindow()
        {
            FrameworkElement me = this;
            while (me!=null && !(me is System.Windows.Window))
            {
                me = me.Parent as FrameworkElement;
            }
            if (me != null)
                return true;
            return false;
        }

        /// <summary>
        /// Vertex capacity of the dynamic buffer; as a field initializer it is set before the
        /// constructor body, so StartD3D11 sees 4000.
        /// </summary>
        int MaxVectorSize = 4000;


        #region IDisposable Members

        /// <summary>
        /// Stops the frame callback first, because CompositionTarget.Rendering is static and would
        /// otherwise keep calling this instance.
        /// </summary>
        public void Dispose()
        {
            StopRendering();
            Loaded -= new RoutedEventHandler(Image_Loaded);
            Unloaded -= new RoutedEventHandler(MorphingDX11Image_Unloaded);
            SizeChanged-= new SizeChangedEventHandler(MorphingDX11Image_SizeChanged);

            // Disposes every instance field whose declared type implements IDisposable, including
            // the GPU buffers, views, textures and shaders; the static device, context and
            // bytecode are skipped.
            foreach (var field in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic| System.Reflection.BindingFlags.Public))
            {
                if (!field.IsStatic && field.FieldType.GetInterfaces().Contains(typeof(IDisposable)))
                {
                    var disp = field.GetValue(this) as IDisposable;
                    if (disp != null)
                    {
                        disp.Dispose();
                    }
                }
                // Class-typed instance fields are then set to null, except for the names listed in
                // the check below.
                if (!field.IsStatic && field.FieldType.IsClass)
                {
                    if (field.Name != "_templatedParent" && field.Name != "MeasureRequest" && field.Name != "ArrangeRequest" && field.Name != "sizeChangedInfo" && field.Name != "_contextStorage")
                    {
                        field.SetValue(this, null);
                    }

                }
            }
            // Properties get the same treatment: disposable values are disposed and writable
            // reference-typed ones set to null, with any failure of a setter swallowed.
            foreach (var property in GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
            {
                if (property.PropertyType.GetInterfaces().Contains(typeof(IDisposable)))
                {
                    var disp = property.GetValue(this, null) as IDisposable;
                    if (disp != null)
                    {
                        disp.Dispose();
                    }
                }
                if (property.CanWrite && property.PropertyType.IsClass)
                {
                    if (property.GetValue(this, null) != null)
                    {
                        try
                        {
                            property.SetValue(this, null, null);
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Static helpers that add shapes to a Canvas and return them so the caller can move or remove
    /// them later.
    /// </summary>
    public class DibujaInkCanvas
    {
        /// <summary>
        /// Makes a filled circle of diameter PointSize whose centre lies on Position.
        /// </summary>
        public static Ellipse InsertaPunto(double PointSize, Brush brush, Canvas inkCanvas, Point Position)
        {
            var ret = new Ellipse();
            ret.Stroke = brush;
            ret.Fill = brush;
            ret.Width = PointSize;
            ret.Height = PointSize;

            // Offsetting by half the size centres the circle: a 10-unit dot at (50, 50) gets Left
            // and Top of 45.
            Canvas.SetLeft(ret, Position.X - ret.Width / 2);
            Canvas.SetTop(ret, Position.Y - ret.Height / 2);
            inkCanvas.Children.Add(ret);
            return ret;
        }

        /// <summary>
        /// Reuses the caller's ellipse instead of creating one; it must not already belong to
        /// another panel, since a WPF element can have only one parent.
        /// </summary>
        public static void InsertaPunto(int PointSize, Brush brush, Canvas inkCanvas, Point Position, Ellipse Elipse)
        {
            
            Elipse.Stroke = brush;
            Elipse.Fill = brush;
            
            Elipse.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            Elipse.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            Elipse.Width = PointSize;
            Elipse.Height =  PointSize;
            
            System.Windows.Controls.Canvas.SetLeft(Elipse, Position.X - Elipse.Width / 2);
            System.Windows.Controls.Canvas.SetTop(Elipse, Position.Y - Elipse.Height / 2);
            
            inkCanvas.Children.Add(Elipse);
        }



        /// <summary>
        /// Draws a tick across one end of a line, perpendicular to it and centred on that end
        /// point, with total length 2 * cotaLength.
        /// </summary>
        public static Line InsertaCota(Line linea,double cotaLength,Brush DistancePointColor, Canvas inkCanvas, double GrosorLinea,bool isStart)
        {
            var retLine = new Line();

            // Swapping the deltas and negating one gives a vector at right angles to the line; for
            // a zero-length line normalizing divides 0 by 0, so the tick gets NaN coordinates.
            var perpendicular = new Vector((linea.Y2 - linea.Y1), -(linea.X2 - linea.X1));
            perpendicular.Normalize();
            // For the line (0,0)-(10,0), the perpendicular (0,-10) normalizes to (0,-1) and with
            // cotaLength 5 becomes (0,-5).
            perpendicular = Vector.Multiply(cotaLength, perpendicular);
            retLine.StrokeThickness = GrosorLinea;
            retLine.Stroke = DistancePointColor;

            Point PointInQuestion;
            if (isStart)
                PointInQuestion = new Point(linea.X1, linea.Y1);
            else
                PointInQuestion = new Point(linea.X2, linea.Y2);

            // The first tick end lies one perpendicular away on one side; in the example with
            // isStart it is (0,-5).
            retLine.X1 =  PointInQuestion.X + perpendicular.X;
            retLine.Y1 =  PointInQuestion.Y + perpendicular.Y;
            
            // Flipping the vector puts the second end the same distance on the other side, (0,5)
            // in the example, so the tick is symmetric about the end point.
            perpendicular.Negate();
            
            retLine.X2 = PointInQuestion.X + perpendicular.X;
            retLine.Y2 = PointInQuestion.Y + perpendicular.Y ;
            
            inkCanvas.Children.Add(retLine);
            
            return retLine;
        }
    }
}
