// Warping: draws the main picture (t0) over a triangle mesh that moves with the tracing, with the
// second picture (t1), when there is one, faded over it by the opacity in b1's w. VS places each
// vertex with the view and projection matrix in b0.
cbuffer VertexConstants : register(b0)
{
    float4x4 WorldViewProj;
};

cbuffer PixelConstants : register(b1)
{
    float4 Secondary; // w: opacity of the second picture
};

Texture2D MainPicture : register(t0);
Texture2D UpperPicture : register(t1);
SamplerState MainSampler : register(s0);
SamplerState UpperSampler : register(s1);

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
    float4 picture = MainPicture.Sample(MainSampler, input.tex);
    float4 upper = UpperPicture.Sample(UpperSampler, input.tex);
    return float4(lerp(picture.rgb, upper.rgb, Secondary.w), 1);
}
