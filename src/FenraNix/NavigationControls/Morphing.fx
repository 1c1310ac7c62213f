// Morphing: draws two warped pictures of a morphing step. VS places each vertex with the view and
// projection matrix in b0. PShader draws the outgoing picture (t0) opaque; PShaderEnd draws the
// incoming picture (t1) with the opacity in b1's w, blended over the first by the blend state.
cbuffer VertexConstants : register(b0)
{
    float4x4 WorldViewProj;
};

cbuffer PixelConstants : register(b1)
{
    float4 Layer; // z: -1 for the background layer, +1 otherwise; w: opacity
};

Texture2D StartPicture : register(t0);
Texture2D EndPicture : register(t1);
SamplerState StartSampler : register(s0);
SamplerState EndSampler : register(s1);

struct VS_IN
{
    float4 pos : POSITION;
    float2 tex : TEXCOORD0;
};

struct PS_IN
{
    float4 pos : SV_POSITION;
    float2 tex : TEXCOORD0;
};

PS_IN VS(VS_IN input)
{
    PS_IN output;
    output.pos = mul(input.pos, WorldViewProj);
    output.tex = input.tex;
    return output;
}

float4 PShader(PS_IN input) : SV_Target
{
    return float4(StartPicture.Sample(StartSampler, input.tex).rgb, 1);
}

float4 PShaderEnd(PS_IN input) : SV_Target
{
    return float4(EndPicture.Sample(EndSampler, input.tex).rgb, Layer.w);
}
